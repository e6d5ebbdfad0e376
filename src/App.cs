using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

// Lives on the app prefab for the whole session: scene loads (a BaseScene.Scene value is its build
// index), quit and focus flags, connectivity, and the rewarded-ad gate.
public class App : MonoBehaviour {
	public static App instance { get; private set; }

	public static bool quiting;
	public static bool quitingOrLoadingScene;
	public static bool isWideScreen;

	public static event Action beforeLoadScene;
	public static event Action<bool> onNetConnectionChange;
	public static event Action<bool> onAppFocusChange;

	private bool hasNetConnection;

	void Awake () {
		instance = this;
		DontDestroyOnLoad(transform.root.gameObject);
		// Wider than 16:9, as on 18:9 and 19.5:9 phones.
		isWideScreen = (float)Screen.width / Screen.height > 16f / 9f + 0.01f;
		hasNetConnection = Application.internetReachability != NetworkReachability.NotReachable;
	}

	void Update () {
		bool connected = Application.internetReachability != NetworkReachability.NotReachable;
		if (connected != hasNetConnection) {
			hasNetConnection = connected;
			if (onNetConnectionChange != null) onNetConnectionChange(connected);
		}
	}

	void OnApplicationFocus (bool focused) {
		if (onAppFocusChange != null) onAppFocusChange(focused);
	}

	void OnApplicationQuit () {
		quiting = true;
		quitingOrLoadingScene = true;
	}

	// fade: the Overlay covers the screen before the load and uncovers the new scene; callers that
	// must leave at once pass false (a scene that cannot start, Escape, notification and death-screen
	// buttons, debug tools).
	public static void LoadScene (BaseScene.Scene scene, bool fade = true) {
		LoadScene((int)scene, fade);
	}

	public static void LoadScene (int buildIndex, bool fade = true) {
		StartLoad(buildIndex, fade, false);
	}

	public static void LoadNextScene () {
		LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
	}

	public static void LoadNextSceneAsync () {
		StartLoad(SceneManager.GetActiveScene().buildIndex + 1, false, true);
	}

	public static void ReloadScene () {
		LoadScene(SceneManager.GetActiveScene().buildIndex);
	}

	public static void Quit () {
		quiting = true;
		quitingOrLoadingScene = true;
		Application.Quit();
	}

	// Paused while the settings panel is open (it eases Time.timeScale to 0).
	public static bool IsPaused () {
		return Singleton<SettingsPanel>.instanceExists && Singleton<SettingsPanel>.instance.isOn;
	}

	public static bool IsAdReady () {
		return NoodleAdManager.IsIncentivizedAdReady();
	}

	// The prompt is the ad's tag and is logged with the result; Save keeps no record of prompts.
	public static void ShowAd (Save.AdPromptType promptType, Action<NoodleAdManager.IncentivizedAdResult> onComplete) {
		string tag = promptType.ToString();
		NoodleAdManager.ShowIncentivizedAd(tag, (result) => {
			Analytics.LogAdWatch(tag, result.ToString());
			if (onComplete != null) onComplete(result);
		});
	}

	public bool SupportsNativeReviews () {
		return Application.platform == RuntimePlatform.IPhonePlayer;
	}

	static void StartLoad (int buildIndex, bool fade, bool async) {
		if (beforeLoadScene != null) beforeLoadScene();
		if (instance == null || !instance.gameObject.activeInHierarchy) {
			if (async) SceneManager.LoadSceneAsync(buildIndex); else SceneManager.LoadScene(buildIndex);
			return;
		}
		quitingOrLoadingScene = true;
		instance.StartCoroutine(instance.Load(buildIndex, fade, async));
	}

	IEnumerator Load (int buildIndex, bool fade, bool async) {
		bool covered = fade && Singleton<Overlay>.instanceExists && Overlay.instance.toggler.SetToggled(true);
		if (covered) {
			yield return new WaitForSecondsRealtime(Overlay.instance.fadeTime);
		}
		Scene from = SceneManager.GetActiveScene();
		if (async) {
			SceneManager.LoadSceneAsync(buildIndex);
		} else {
			SceneManager.LoadScene(buildIndex);
		}
		// Once the new scene is active it has woken, and its stepper has dropped the old tweens.
		while (SceneManager.GetActiveScene() == from) {
			yield return null;
		}
		quitingOrLoadingScene = quiting;
		if (fade && Singleton<Overlay>.instanceExists) {
			Overlay.instance.toggler.SetToggled(false);
		}
	}
}
