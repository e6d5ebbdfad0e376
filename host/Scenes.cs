/*
 * Registers the scenes for the chosen start mode, each by index and name with the method that
 * builds it.
 */
using System;
using UnityEngine.SceneManagement;

namespace Host
{
    // Builds each scene as its Unity scene would hold it.
    public static partial class Scenes
    {
        public static void Register(string mode)
        {
            // The voxel and components modes register only their example scenes; any other mode,
            // null included, registers game scenes 0 to 4.
            if (mode == "voxel") { VoxelExample.Register(); return; }
            if (mode == "components") { ComponentsExample.Register(); return; }
            SceneManager.RegisterScene(0, "splash", Splash);
            SceneManager.RegisterScene(1, "character select", CharacterSelect);
            SceneManager.RegisterScene(2, "main", MainScene.Build);
            SceneManager.RegisterScene(3, "shop", ShopScene.Build);
            SceneManager.RegisterScene(4, "level editor", EditorScene.Build);
        }
    }
}
