/*
 * Shows its view only while the current scene is the level editor.
 */
using UnityEngine;

public class EmptyTarget : MonoBehaviour
{
	[SerializeField] private GameObject view;
	
	private void Start()
	{
		view.SetActive(BaseScene.currentScene == BaseScene.Scene.LevelEditor);
	}
}
