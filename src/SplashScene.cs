using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

/// <summary>
/// Splash screen that loads the next build scene in the background and holds activation until the
/// animation and sign-in finish.
/// </summary>
public class SplashScene : BaseScene {

    public static SplashScene instance { get; private set; }

	[SerializeField]
	private float artificialProgressRate = 0.05f;

	[SerializeField]
	private Image progressBar;
	[SerializeField]
	private Animation _canvasAnimation;

	public Animation canvasAnimation { get { return _canvasAnimation; } }

    private AsyncOperation asyncLoad;
	private float progress = 0;
	private bool animationStarted = false;
    private bool triedToSignIn = false;
    private bool waitingToSignIn = true;

    protected override void Awake()
	{
        base.Awake();

        instance = this;

		currentScene = Scene.Splash;
	}

    protected void Start()
    {
        Debug.Log("[SplashScene] The value of LaunchTime at the start is " + PlayerPrefs.GetInt("LaunchTime"));
        // Counts app launches; the key starts at 0 if it is missing.
        PlayerPrefs.SetInt("LaunchTime",PlayerPrefs.GetInt("LaunchTime",0) + 1);
        Debug.Log("[splashScene] The value of LaunchTime after increment is " + PlayerPrefs.GetInt("LaunchTime"));

        //Set screen resolution as required
        SettingsPanel.SetScreenResolution();

        canvasAnimation.Play("splash_start");

        //We need to make sure that the platform instance is available before we can start logging in
        var config = new PlayGamesClientConfiguration.Builder()
            .EnableSavedGames()
            .Build();
        
        // The platform must be initialized and activated before any sign-in attempt in Update.
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.Activate();

        // Because our splash screen contains only static assets, we can start loading the next scene immediately
        // and leave it to do its thing in the background.
        StartCoroutine(LoadNextScene());
    }

    private IEnumerator LoadNextScene()
    {
        //set the AsynchOperation variable to be the next scene
        asyncLoad = SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().buildIndex + 1);
        // The loaded scene is held back so Update decides when to switch.
        asyncLoad.allowSceneActivation = false;

        yield return asyncLoad;
    }

	void Update()
	{
		// We check if the next scene has loading something important progress 
		// and stall it for at least the progress bar animation's duration.
		if (progress < 0.9f) {
			progress = asyncLoad.progress;
		} else {
			// Make the progress bar move faster for aesthetic reasons.
			progress = Mathf.Lerp(progress, 1, Time.deltaTime * artificialProgressRate);
            
            // Sign-in is tried once, and only after loading is nearly done.
            if (!triedToSignIn)
            {
                triedToSignIn = true;
                
				if (Application.platform == RuntimePlatform.Android) {
					SettingsPanel.TryConnectingGameServices((bool authenticated) => {
						// On Android the switch waits for the sign-in callback, whatever its
						// result.
						waitingToSignIn = false;
					});
				}
				else{
                	SettingsPanel.TryConnectingGameServices(null);
                	waitingToSignIn = false;
                }
            }
        }

        progressBar.transform.localScale = new Vector3(progress, 1, 1);
        // The bar fades out over its last stretch: alpha is 1 at 0.98 progress and 0 at 1.0, so at
        // 0.99 it is 0.5.
        float progressBarAlpha = Mathf.InverseLerp(1, 0.98f, progress);
        Color color = progressBar.color;
        color.a = progressBarAlpha;
        progressBar.color = color;

        // The switch needs both the splash animation finished and sign-in settled.
        asyncLoad.allowSceneActivation = !canvasAnimation.isPlaying && !waitingToSignIn;
    }

	public void OnSplashComplete() {
		Destroy(gameObject);
	}
}
