/*
 * Sets up the level editor scene: Awake links the board view to its player and records the scene,
 * then Start gives the editor its sections path.
 */
using UnityEngine;
using chmp.core;

public class LevelEditorScene : BaseScene {
    public Player player;
    public GameBoardView gameBoardView;
    public LevelEditor editor;

    protected override void Awake() {
        base.Awake();
        gameBoardView.SetPlayer(player);
        currentScene = Scene.LevelEditor;
    }

	protected void Start () {
	    editor.SetPath(SettingsPanel.GetEditorSectionsPath());
	}
}
