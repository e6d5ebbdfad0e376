/*
 * Runs the settings menu as a singleton: opening it pauses play by tweening Time.timeScale to 0,
 * and closing eases it back to 1. Each setting is stored in PlayerPrefs and applied at Start,
 * where a stored or default -1 means take the toggle's current state. Update polls keys and
 * touches each frame for the menu, dev mode, cursor and Escape navigation, and static events
 * report music changes to other code.
 */
using BelriNia;
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class SettingsPanel : Singleton<SettingsPanel> {
    public static event Action<bool> onDevModeSet;
    public static event Action<bool> onBloodSet;
    public static event Action<bool> onMusicSet;

    /// <summary>
    /// Always false in this code.
    /// </summary>
    public bool isDevMode {
        get {
            return false;
        }
    }

    #region Serialized Fields

    [SerializeField]
    private KeyCode toggleKey;
    [SerializeField]
    private Toggle toggle;
    [SerializeField]
    private float timeScaleDuration = 0.5f;
    [SerializeField]
    private Stepper realtimeStepper;
    [SerializeField]
    private Toggle musicToggle;
    [SerializeField]
    private Toggle notificationsToggle;
    [SerializeField]
    private GameObject[] devModeObjects;
    [SerializeField]
    private Toggle useEditorSectionsToggle;
    [SerializeField]
    private GameObject[] characterDependentUi;
    [SerializeField]
    private RectTransform menuButton;
    [SerializeField]
    private RectTransform outline;
    public GameObject privacyButton;

    #endregion

    #region Member Variables

    private Tween tween;
    private Animator animator;
    private Toggler devModeToggle;
    private float devModeTime;
    private Delay adTestTimer;
    private int adTestCount;

    #endregion

    #region Constants and Statics

    /// <summary>
    /// Native display size, read once and reused by every resolution change.
    /// </summary>
    private static Index2 systemResolution;

    private const string gfxLevelPref = "gfx_level";
    /// <summary>
    /// Besides being a pref key, this string is also the tag used to find the music object.
    /// </summary>
    private const string musicPref = "music";
    private const string notificationsPref = "notifications";
    private const string languagePref = "language";
    private const string useEditorSectionsKey = "editor_sections_path";
    private const string useEditorSectionsPref = "use_editor_sections";
    private const string triedConnectingGameServicesPref = "tried_connecting_game_services";

    #endregion

    #region Initialization

    protected override void Awake() {
        base.Awake();

        animator = GetComponent<Animator>();
        // Opens the menu when the app loses focus while a main scene is running, outside the
        // editor; regaining focus does not close it.
        App.onAppFocusChange += (focused) => {
            var sceneControllerObject = GameObject.FindGameObjectWithTag("scene controller");
            MainScene mainScene = sceneControllerObject == null ? null : sceneControllerObject.GetComponent<MainScene>();
            //Only show the Settings menu when we are loosing focus if the Arena is active
            if (mainScene != null && mainScene.running && !focused && !Application.isEditor) {
                toggle.isOn = true;
            }
        };

        // The callback does nothing; only the toggled state is read, in Update.
        devModeToggle = new Toggler((toggled) => {
        });

        CharacterSelectScene.onHasCharacterCheck += OnHasCharacterCheck;
        Storage.onSaveRestoreComplete += OnSaveRestoreComplete;

        // The toggle is hidden, but SetNotifications still reads and writes it.
        notificationsToggle.gameObject.SetActive(false);

        if (App.isWideScreen) {
            // On wide screens the menu button gets a fixed size and the outline's upper-right
            // corner sits on its anchors.
            menuButton.sizeDelta = new Vector2(28f, 17f);
            outline.offsetMax = new Vector2(0f, 0f);
        }
    }

    #endregion

    #region System Cycles

    private void Start() {
        // Reapplies stored settings; each setter also writes its preference back.
        SetGFXLevel(GetGFXLevel());
        SetMusic(PlayerPrefs.GetInt(musicPref, -1));
        SetNotifications(PlayerPrefs.GetInt(notificationsPref, -1));
        // Defaults to the current i18n language, in which case SetLanguage returns at once.
        SetLanguage((SystemLanguage)PlayerPrefs.GetInt(languagePref, (int)Singleton<i18n>.instance.language));
        SetUseEditorSections(PlayerPrefs.GetInt(useEditorSectionsPref, -1));

        // Created after SetMusic above has run, so the startup call skips the ad-test reset;
        // retaining it lets it be reset after it completes.
        adTestTimer = new Delay(5.0f, false);
        realtimeStepper.Add(adTestTimer);
        realtimeStepper.RetainAfterComplete(adTestTimer);
    }

    void OnDestroy() {
        CharacterSelectScene.onHasCharacterCheck -= OnHasCharacterCheck;
        Storage.onSaveRestoreComplete -= OnSaveRestoreComplete;
    }

    void Update() {
        // The privacy button shows only once GDPR state is initialized and applies.
        privacyButton.SetActive(Noodle.Gdpr.Gdpr.IsInitialized && Noodle.Gdpr.Gdpr.IsGdprApplicable);
        // The hardware Menu key works too.
        if (Input.GetKeyDown(toggleKey) || Input.GetKeyDown(KeyCode.Menu)) {
            toggle.isOn = !toggle.isOn;
        }

        //if touching the screen with three fingers OR holding down the toggleKey...
        if (Input.touchCount >= 3 || Input.GetKey(toggleKey)) { 
            //increment timer before toggling dev mode
            devModeTime += Time.unscaledDeltaTime;
            // Unscaled time keeps counting while the open menu holds timeScale at 0; e.g. a
            // 2.1-second hold toggles dev mode and resets the timer, so holding on repeats every 2
            // seconds.
            if (devModeTime > 2f) {
                //reset timer
                devModeTime = 0f;
                //toggle three finger dev mode
                devModeToggle.Toggle(false);
                //toggle settings
                toggle.isOn = devModeToggle.toggled;
            }
        } else {
            // Releasing resets the count, so the hold must be unbroken.
            devModeTime = 0f;
        }

        // Skipped in the level editor scene.
        if (BaseScene.currentScene != BaseScene.Scene.LevelEditor && Input.GetKeyDown(KeyCode.C)) {
            Cursor.visible = !Cursor.visible;
        }

        if (Application.isEditor && Input.GetKeyDown(KeyCode.D)) {
            // Editor-only shortcut that completes the current daily challenge.
            Storage.instance.save.dailyChallenge.Complete();
        }

        //press the escape key to exit out of the menu
        if (Input.GetKeyDown(KeyCode.Escape)) {
            // Escape handles the top-most thing: this menu first, then visible notifications, then
            // quitting from character select, otherwise a return to character select, and nothing
            // on the splash scene.
            if (isOn) {
                toggle.isOn = false;
            } else if (Singleton<NotificationPanel>.instance.count > 0) {
                Singleton<NotificationPanel>.instance.Close();
            } else if (BaseScene.currentScene == BaseScene.Scene.CharacterSelect) {
                App.Quit();
            } else if (BaseScene.currentScene != BaseScene.Scene.Splash) {
                App.LoadScene(BaseScene.Scene.CharacterSelect, false);
            }
        }
    }

    public void showGdprPopup() {
        Noodle.Gdpr.UI.GdprConsentPopupWindow.Show(
            (trackingAllowed) => {
                // The second argument is the negation of consent; consent itself also goes to the
                // ad SDK.
                NoodleNewsClient.StartSession("google", !trackingAllowed);
                Heyzap.HeyzapAds.SetGdprConsent(trackingAllowed);
            })
        ;
    }

    #endregion

    #region Event Handlers

    private void OnSaveRestoreComplete() {
        // The splash goes on to load character select, which reads the restored save.
        if (BaseScene.currentScene != BaseScene.Scene.Splash) {
            App.LoadScene(BaseScene.Scene.CharacterSelect);
        }
    }

    private void OnHasCharacterCheck(bool hasACharacter) {
        foreach (GameObject uiObject in characterDependentUi) {
            // Shown only when a character exists.
            uiObject.SetActive(hasACharacter);
        }
    }

    #endregion

    #region Tween Wrappers

    public void TogglePanel(bool on) {
        // Completing a running tween first makes the new one start from its end value.
        if (tween != null && tween.isRunning) {
            tween.Finish();
        }
        // Opening eases from the current time scale to 0 with easeOutCubic; closing eases to 1
        // with easeInCubic, e.g. 1 to 0 over the 0.5-second default when opened during play.
        float fromScale = Time.timeScale, toScale = 0f;
        var ease = EaseFunctions.easeOutCubic;

        // TimeManager's stepper is off while the menu is open and on again when it closes.
        TimeManager.instance.stepper.enabled = !on;

        if (!on) {
            fromScale = Time.timeScale;
            toScale = 1.0f;
            ease = EaseFunctions.easeInCubic;
        }

        // Without a realtime stepper the time scale is left as it is and only the animator
        // changes.
        if (realtimeStepper != null) {
            tween = new Tween(new FloatValueUpdater(fromScale, toScale, (timeScale) => { Time.timeScale = timeScale;}), timeScaleDuration, ease, null, false);
            realtimeStepper.Add(tween);
        }

        // isOn reads this bool, so it reports the new state at once, before the tween ends.
        animator.SetBool("on", on);
    }



    #endregion

    #region Getters, Setters, and Public Methods

    public bool isOn {
        get {
            return animator.GetBool("on");
        }
    }

    /// <summary>
    /// Quit the game.
    /// </summary>
    public void Quit() {
        Application.Quit();
    }

    /// <summary>
    /// Load the scene by index.
    /// </summary>
    /// <param name="index">Index.</param>
    public void LoadScene(int index) {
        // For the current scene nothing loads and the menu just closes; otherwise time scale goes
        // back to 1, since the open menu may have left it at 0.
        if (index != SceneManager.GetActiveScene().buildIndex) {
            Time.timeScale = 1.0f;
            App.LoadScene(index);
        }
        toggle.isOn = false;
    }

    public void ReloadScene() {
        // Resets time scale for the same reason as LoadScene.
        Time.timeScale = 1.0f;
        App.ReloadScene();
        toggle.isOn = false;
    }

    /// <summary>
    /// Gets the GFX level.
    /// </summary>
    /// <returns>The GF x_ level.</returns>
    public static int GetGFXLevel() {
        // Defaults to Medium, i.e. 1, when unset.
        return PlayerPrefs.GetInt(gfxLevelPref, (int)QualityLevel.Medium);
    }

    /// <summary>
    /// Sets the GFX level.
    /// </summary>
    /// <param name="level">Level.</param>
    public void SetGFXLevel(int level) {
        PlayerPrefs.SetInt(gfxLevelPref, level);
        PlayerPrefs.Save();

        // Each stored level sets Unity quality one step lower: High gives quality 1 at full size,
        // Medium 0 at full size, Low 0 at half size. Values outside 0 to 2 are stored but change
        // nothing.
        switch ((QualityLevel)level) {
            case QualityLevel.High:
                QualitySettings.SetQualityLevel((int)QualityLevel.Medium);
                SetScreenResolution(false);
                break;
            case QualityLevel.Medium:
                QualitySettings.SetQualityLevel((int)QualityLevel.Low);
                SetScreenResolution(false);
                break;
            case QualityLevel.Low:
                QualitySettings.SetQualityLevel((int)QualityLevel.Low);
                SetScreenResolution(true);
                break;
        }
    }

    public static void SetScreenResolution(bool half) {
        // Index2.ZERO marks the size as not yet read.
        if (systemResolution == Index2.ZERO) {
            systemResolution = new Index2(Display.main.systemWidth, Display.main.systemHeight);
        }
        // Integer division halves each side; e.g. 1080 × 1920 becomes 540 × 960, still full
        // screen.
        int scale = half ? 2 : 1;
        Screen.SetResolution(systemResolution.x / scale, systemResolution.y / scale, true);
    }

    public static void SetScreenResolution() {
        // Applies the stored level's resolution without touching quality.
        SetScreenResolution(GetGFXLevel() == (int)QualityLevel.Low);
    }

    public void SetMusic(bool on) {
        SetMusic(on ? 1 : 0);
    }

    private void SetMusic(int on) {
        //if on is not determined (from startup check), 
        if (on == -1) {
            //set value correctly from the toggle
            on = musicToggle.isOn ? 1 : 0;
        }

        // Listeners hear the new value before it is saved or the music object changes.
        if (onMusicSet != null) {
            onMusicSet(on == 1);
        }

        PlayerPrefs.SetInt(musicPref, on);
        PlayerPrefs.Save();
        bool musicOn = on == 1;
        musicToggle.isOn = musicOn;
        // The music object is looked up by tag on every call.
        var stepper = GameObject.FindGameObjectWithTag(musicPref).GetComponent<SimpleMusicStepper>();
        if (musicOn) {
            stepper.Play();
        } else {
            stepper.Stop();
        }

        // Counts music changes: when the 5-second timer is not running it is reset and the count
        // zeroed; reaching 10 while it runs finishes it and opens the ad mediation test suite.
        adTestCount++;
        if (adTestTimer != null && !adTestTimer.isRunning) {
            adTestTimer.Reset();
            adTestCount = 0;
        }
        if (adTestCount >= 10) {
            adTestTimer.Finish();
            Heyzap.HeyzapAds.ShowMediationTestSuite();
        }
    }

    public bool GetMusicEnabled() {
        // Unset (-1) reads as off.
        return PlayerPrefs.GetInt(musicPref, -1) == 1;
    }


    public void SetNotifications(bool on) {
        SetNotifications(on ? 1 : 0);
    }

    private void SetNotifications(int on) {
        //if on is not determined (from startup check), 
        if (on == -1) {
            //set value correctly from the toggle
            on = notificationsToggle.isOn ? 1 : 0;
        }

        PlayerPrefs.SetInt(notificationsPref, on);
        PlayerPrefs.Save();

        // The assignment inside the condition updates the toggle and branches on the new value.
        if ((notificationsToggle.isOn = (on == 1))) {//notifications enabled
            OSNotificationManager.instance.RegisterForLocalNotifications();
            // Schedules a daily-challenge reminder only if none is scheduled yet and the current
            // challenge has not started.
            if (!OSNotificationManager.instance.HasScheduledNotificationOfType(OSNotificationManager.OSNotificationType.DailyChallenge)) {
                if (!Storage.instance.save.dailyChallenge.hasStarted) {
                    OSNotificationManager.instance.ScheduleDailyChallengeNotification();
                }
            } else {
                Debug.LogWarning("[SettingsPanel] DailyChallenge notification was already scheduled");
            }
        } else {//notifications disabled
            // Turning notifications off cancels every local notification, not only the daily one.
            OSNotificationManager.instance.CancelLocalNotifications();
        }
    }

    public bool GetNotificationsEnabled() {
        return PlayerPrefs.GetInt(notificationsPref, -1) == 1;
    }

    public void NextLanguage() {
        Singleton<i18n>.instance.NextLanguage();
        // Stores whichever language i18n moved to.
        PlayerPrefs.SetInt(languagePref, (int)Singleton<i18n>.instance.language);
        PlayerPrefs.Save();
    }

    public void SetLanguage(SystemLanguage language) {
        // The early return also skips saving.
        if (language == Singleton<i18n>.instance.language) {
            return;
        }

        Singleton<i18n>.instance.SetLanguage(language);
        PlayerPrefs.SetInt(languagePref, (int)Singleton<i18n>.instance.language);
        PlayerPrefs.Save();
    }

    public static SystemLanguage GetLanguage() {
        var systemLanguage = Application.systemLanguage;
        //set the default language to English if the system language is not supported
        var language = LocalizationCSVParser.IsSystemLanguageSupported(systemLanguage) ? systemLanguage : SystemLanguage.English;
        // A stored language wins over the system default; e.g. with nothing stored and an
        // unsupported system language, English is returned.
        var prefLanguage = (SystemLanguage)PlayerPrefs.GetInt(languagePref, (int)language);
        return prefLanguage;
    }

    public static void SetEditorSectionsPath(string path) {
        PlayerPrefs.SetString(useEditorSectionsKey, path);
        PlayerPrefs.Save();
    }

    public static string GetEditorSectionsPath() {
        // The first read stores the default folder under persistentDataPath, so later reads return
        // the same string.
        if (!PlayerPrefs.HasKey(useEditorSectionsKey)) {
            SetEditorSectionsPath(Application.persistentDataPath + "/sections/");
        }
        return PlayerPrefs.GetString(useEditorSectionsKey);
    }

    public static bool GetUseEditorSections() {
        // A missing key reads as 0, so off.
        return PlayerPrefs.GetInt(useEditorSectionsPref) > 0;
    }

    public void SetUseEditorSections(bool enabled) {
        SetUseEditorSections(enabled ? 1 : 0);
    }

    public void SetUseEditorSections(int enabledInt) {
        // -1 takes the toggle's current state, as SetMusic does.
        if (enabledInt == -1) {
            enabledInt = useEditorSectionsToggle.isOn ? 1 : 0;
        }
        bool enabled = enabledInt == 1;
        useEditorSectionsToggle.isOn = enabled;
        PlayerPrefs.SetInt(useEditorSectionsPref, enabledInt);
        PlayerPrefs.Save();
    }

    public static void TryConnectingGameServices(System.Action<bool> onComplete = null) {
        // Nothing happens when the user is already signed in, and the callback is not called.
        if (!Social.localUser.authenticated) {
            if (onComplete == null) {
                // An empty delegate is used so Authenticate never receives null.
                onComplete = delegate (bool authenticated) { };
            }

            Social.localUser.Authenticate(onComplete);

            // On iPhone the callback is also invoked at once with true, besides whatever
            // Authenticate reports.
            if (Application.platform == RuntimePlatform.IPhonePlayer) {
                onComplete(true);
            }
        }
    }

    public void ShowLeaderboards() {
        if (Social.localUser.authenticated) {
            Social.ShowLeaderboardUI();
        } else {
            // The leaderboard UI is shown whatever the sign-in result.
            TryConnectingGameServices((authenticated) => {
                Social.ShowLeaderboardUI();
            });
        }
    }

    public void ShowZalmevelGames() {
        NoodleNewsClient.ShowMoreGames();
    }

    #endregion

    public void Reset() {
        // Wipes every saved preference, including graphics, language and music, then reloads so
        // defaults apply. GDPR applicability is fetched once per launch, so it is kept, and consent is asked again.
        bool gdprApplicable = Noodle.Gdpr.Gdpr.IsInitialized && Noodle.Gdpr.Gdpr.IsGdprApplicable;
        PlayerPrefs.DeleteAll();
        if (Noodle.Gdpr.Gdpr.IsInitialized) Noodle.Gdpr.Gdpr.IsGdprApplicable = gdprApplicable;
        PlayerPrefs.Save();

        App.ReloadScene();
    }
}
/// <summary>
/// Stored in the graphics preference as ints, so Medium, the default, is saved as 1.
/// </summary>
public enum QualityLevel {
    Low = 0,
    Medium,
    High
}
