/*
 * Shared base for scene behaviours: Awake instantiates the app and singletons prefabs only while
 * their static references are empty, so one copy carries across scene loads, then raises the
 * static onAwake event; setting currentScene records the old value in previousScene.
 */
using UnityEngine;
using System;

public class BaseScene : MonoBehaviour {

	public GameObject appPrefab;

	public GameObject singletonsPrefab;

	public enum Scene {
		Splash,
		CharacterSelect,
		Main,
		Shop,
		LevelEditor,
	}

	public static Scene previousScene = Scene.Splash;

	static Scene _currentScene;
	public static Scene currentScene { 
		get { 
			return _currentScene;
		}
		set {
			previousScene = _currentScene;
			_currentScene = value;
		}
	}

	protected Save save {
		get {
			return Storage.instance.save;
		}
	}

	static GameObject singletons;
	static GameObject app;

	public static event Action onAwake;

	protected virtual void Awake () {
		if (appPrefab != null && app == null) {
			app = GameObject.Instantiate(appPrefab);
		}

		if (singletonsPrefab != null && singletons == null) {
			singletons = GameObject.Instantiate(singletonsPrefab);
			// Runs only on the Awake that first creates the singletons.
			save.UpdateTo1_1();
		}

		if (onAwake != null) {
			onAwake();
		}
	}

	bool isFocused;
	bool wasFocused;
}
