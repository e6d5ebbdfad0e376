using UnityEngine;
using UnityEngine.StandIn;

namespace Host
{
    public static partial class Scenes
    {
        // Scene 0: the splash root (kept across the load, so character select can play "splash_end" on it, whose
        // end destroys it) with its progress bar, and the scene's camera; it brings the app and singletons and loads scene 1 by itself.
        static void Splash()
        {
            GameObject root, cam;
            using (Engine.Prefabs())
            {
                root = Build.Obj("splash");
                var scene = Build.Add<SplashScene>(root, ("progressBar", Build.Image("progress bar", Build.Canvas("canvas", root.transform).transform)),
                    ("_canvasAnimation", Build.Animation(root, Build.Clip("splash_start", 2f), Build.Clip("splash_end", 1f, (1f, "OnSplashComplete")))));
                root.AddComponent<DontDestroyOnLoad>();
                Common.Prefabs(scene);
                cam = Common.MainCamera("camera");
            }
            Engine.Awaken(root, cam);
        }
    }
}
