/*
 * Runs the shop scene. Start spawns the current character and hands it to Shop for the entry walk,
 * then shows a quip chosen by visit type. The class also ties together the skill tree, the
 * get-gold button and TV, the advert sequence, rating prompts, character reset and exit. Each
 * character's exit time is kept in static state, so coming back soon after leaving counts as a
 * quick return. OnDestroy removes the subscriptions that Start makes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Audio;
using BelriNia;

public class ShopScene : BaseScene {

	public enum VisitType
	{
		AdvertAvailable,
		FirstTime,
		QuickReturn,
		Normal
	}

	/// <summary>
	/// Time.time at which each character name last left the shop; being static, it survives scene
	/// reloads.
	/// </summary>
	private static Dictionary<string, float> characterExitTimes = new Dictionary<string, float>();

    /// <summary>
    /// When set, the next Start opens the get-gold panel and then clears the flag.
    /// </summary>
    public static bool SHOW_CHESTS_ON_START = false;

    [SerializeField]
	private float quickReturnCutoff;
    [SerializeField]
    private Shop shop;
    [SerializeField]
    private SkillTree skillTree;
    [SerializeField]
    private Animation animation;
    [SerializeField]
    private GetGoldPopup getGoldPopup;
    [SerializeField]
    private Animator getGoldButton;
    [SerializeField]
    private ShopTv shopTv;
    [SerializeField]
    private SkillTreeConfirmation dialogueBox;
    [SerializeField]
    private OldWomanQuips quips;
    [SerializeField]
    private Animation cameraAnimation;
    [SerializeField]
    private Animator shopAnimator;
    [SerializeField]
    private CanvasGroup overlay;
    [SerializeField]
    private CanvasGroup shopCanvasGroup;
    [SerializeField]
    private GameObject resetButton;
    [SerializeField]
    private AudioPlayer audioPlayer;
    [SerializeField]
    private AudioMixerGroup mixer;
    [SerializeField]
    private SimpleMusicStepper music;
    [SerializeField]
    private Animator uiAnimator;
    [SerializeField]
    private Notification ratingPromptPrefab;


    private Player player;
    private CharacterStats stats;
    private Tween highpassTween;
    private Tween musicFade;
    private bool exiting;
    private Notification ratingPrompt;
    /// <summary>
    /// Limits rating prompts to one per shop scene instance.
    /// </summary>
    private bool hasPromptedRating;


    private const int RATING_PROMPT_LVL_A = 3;
    private const int RATING_PROMPT_LVL_B = 7;


    private bool freeChestReadyAndAdReady {
        get {
            return save.freeChestReady && App.IsAdReady();
        }
    }


    protected void Start() {
        // Without a saved character, the scene sends the player to character select before
        // anything else is set up.
        if (!save.HasACharacter()) { //first time user research
            currentScene = Scene.Splash;
            App.LoadScene(BaseScene.Scene.CharacterSelect);
            return;
        }

		var theMusic = GameObject.FindGameObjectWithTag("music").GetComponent<SimpleMusicStepper>();
		// Fades the tagged music object to silence over 3 seconds while the shop's own music takes
		// over.
		theMusic.VolumeTo(0f, 3f);

        mixer.audioMixer.SetFloat("shop highpass cutoff", 2000);
        // Have to wait for the audio player to do its work before we can see what audio is now playing.
        audioPlayer.onLoop += () =>
        {
            // The null check builds the tween on the first loop only; it sweeps the high-pass
            // cutoff from 2000 down to 10 over 20 seconds.
            if (highpassTween == null)
            {
                highpassTween = new Tween(
                    new FloatValueUpdater(
                        2000f,
                        10f,
                        (float cutoff) => {
                            mixer.audioMixer.SetFloat("shop highpass cutoff", cutoff);
                        }
                    ),
                    20f, null
                );
            }
        };

        if (Singleton<SettingsPanel>.instance.GetMusicEnabled())
        {
            music.Play();
        }

        SettingsPanel.onMusicSet += OnMusicSet;

        currentScene = Scene.Shop;

        save.previousShopCombinedLvl = save.CombinedCharacterLevelsGained();

        Player playerPrefab = CharacterPrefabs.GetCharacter(save.currentCharacter).prefab;

        // The player spawns three units behind the start position, facing it, so that Shop.Enter's
        // tween walks it in.
        Vector3 playerEnterPosition = shop.playerStartPosition + shop.playerStartDirection * -3;
        player = Instantiate(playerPrefab, playerEnterPosition, Quaternion.LookRotation(shop.playerStartDirection));
        PlayerView playerView = player.GetComponentInChildren<PlayerView>();
        playerView.skin = CharacterPrefabs.GetCharacterSkin(player.type, save.GetCurrentCharacter().selectedSkin);
        stats = save.GetCurrentCharacter();
        player.Initialize(stats, Scene.Shop);

        skillTree.onPurchase += OnPurchase;
        skillTree.Initialize(save, player);

        shop.Enter(player, previousScene, () => {
            if (dialogueBox != null)
            {
                // A character with no recorded exit gets float.MinValue, which makes timeSinceLast
                // huge, so the first visit in a session is never a quick return.
                float lastExitTime = characterExitTimes.ContainsKey(player.characterName) ? characterExitTimes[player.characterName] : float.MinValue;
                float timeSinceLast = Time.time - lastExitTime;

                const float QUIP_DURATION = 5f;


                VisitType visitType = VisitType.Normal;
                float quipDuration = QUIP_DURATION;

                // A first visit takes precedence, then a quick return, then an advert. Example:
                // with quickReturnCutoff at 60, leaving at 100 s and coming back at 130 s gives 30
                // < 60, so QuickReturn wins even when an advert is ready.
                if (!stats.hasVisitedShop && stats.GetLevel() < 2)
                {
                    visitType = VisitType.FirstTime;
                    quipDuration = -1f; // Force the player to tap.
				}
                else if (timeSinceLast < quickReturnCutoff)
                {
                    visitType = VisitType.QuickReturn;
                }
                else if (freeChestReadyAndAdReady)
                {
                    visitType = VisitType.AdvertAvailable;
                }

                dialogueBox.Show(quips.GetQuip(player, visitType), quipDuration);
            }

            // Called after the visit type is decided, so any change it makes to the stats only
            // affects later visits.
            stats.OnVisitShop();
        });

        Save.onCreditCheckFail += OnCreditCheckFail;
		
        if (SHOW_CHESTS_ON_START)
        {
            ShowGetGoldPanel();
            SHOW_CHESTS_ON_START = false;
        }

        i18n.instance.onLanguageChange += OnLanguageChange;
    }

    private void OnLanguageChange()
    {
        dialogueBox.Hide();
    }

    /// <summary>
    /// Flips the shared animator flag: true shows the skill tree and false shows the get-gold
    /// panel.
    /// </summary>
    public void ToggleGetGoldPanel()
    {
        uiAnimator.SetBool("show skill tree", !uiAnimator.GetBool("show skill tree"));
    }

    public void ShowSkillTree()
    {
        uiAnimator.SetBool("show skill tree", true);
    }

    public void ShowGetGoldPanel()
    {
        uiAnimator.SetBool("show skill tree", false);
        this.save.notifiedOfFreeChest = true;
    }

    private void OnMusicSet(bool on)
    {
        if (on)
        {
            music.Play();
        }
        else
        {
            music.Stop();
        }
    }

    private void OnCreditCheckFail()
    {
        if (getGoldButton.gameObject.activeInHierarchy)
        {
            getGoldButton.GetComponent<Animator>().Play("shining", -1, 0f);
        }
    }

    private void OnPurchase(bool weapon)
    {
        dialogueBox.Show(quips.GetPurchaseQuip(weapon), 5);
        TryRatingPrompt();
    }
    
    private void TryRatingPrompt()
    {
        // The player buys a skill
        CharacterStats stats = this.save.GetCurrentCharacter();
        // A prompt needs every skill slot in use, a newly reached level threshold, no rating given
        // yet and no earlier prompt in this scene. Example: at level 5 with all slots used and
        // ratingPromptLvl6 false, reachedLevelA is true and reachedLevelB false, so the prompt
        // shows and only ratingPromptLvl6 gets set.
        bool allSkillsUntlocked = stats.SkillSlotsAvailable() == 0;
        bool reachedLevelA = !stats.ratingPromptLvl6 && stats.GetLevel() >= RATING_PROMPT_LVL_A;
        bool reachedLevelB = !stats.ratingPromptLvl10 && stats.GetLevel() >= RATING_PROMPT_LVL_B;
        bool atAnAcceptableLevel = reachedLevelA || reachedLevelB;
        bool doesntOwnGame = !this.save.hasGivenRating;
        bool doesntAlreadyHavePrompt = !hasPromptedRating;
        bool showPrompt = doesntAlreadyHavePrompt && doesntOwnGame && atAnAcceptableLevel;

        if (allSkillsUntlocked && showPrompt)
        {
            if(App.instance.SupportsNativeReviews())
            {
                NativeReviewRequest.RequestReview();
                hasPromptedRating = true;
                // Both flags are stored even when only one threshold was reached; a flag already
                // set stays set.
                stats.ratingPromptLvl6 |= reachedLevelA;
                stats.ratingPromptLvl10 |= reachedLevelB;
            }
            else{

                // Queues a notification instead; clicking it marks the rating as given, writes
                // storage and opens the store page for this app's identifier.
                ratingPrompt = Instantiate(ratingPromptPrefab);
                ratingPrompt.onClick += () => {
                    save.hasGivenRating = true;
                    Storage.instance.Write();
                    Application.OpenURL(string.Format("market://details?id={0}", Application.identifier));
                };
                NotificationPanel.instance.QueueNotification(ratingPrompt);
                hasPromptedRating = true;
                stats.ratingPromptLvl6 |= reachedLevelA;
                stats.ratingPromptLvl10 |= reachedLevelB;
            }
        }
    }

    private void Update() {
        Boolean iAPAvailable = IAPManager.instance.initialized && IAPManager.instance.available;
        // The get-gold button shows when an advert or an in-app purchase is available. The TV
        // turns on only while that button is visible and a free chest can be earned by advert.
        getGoldButton.gameObject.SetActive(App.IsAdReady() || iAPAvailable);
		getGoldButton.SetBool("shining", freeChestReadyAndAdReady);
        shopTv.SetOn(getGoldButton.gameObject.activeSelf && freeChestReadyAndAdReady);

        if (stats != null)
        {
            // The reset button appears once more than three skill slots are used.
            resetButton.SetActive(stats.SkillSlotsUsed() > 3);
        }
    }

    public void UnlockFreeChest()
    {
        save.OnShopChestOpen();
        save.AddBrownChests(1);
		ChestManager.instance.StartShowingChests(false, null, true);
    }

    public void ShowAd()
    {
		if (dialogueBox != null)
		{
			dialogueBox.Hide();
		}

        SoundEffects.instance.PlaySound("whip", transform.position);
		shopAnimator.SetBool("in chair", true);
		// The canvas stays non-interactive through both zooms and the advert, until
		// OnTvZoomOutComplete.
		shopCanvasGroup.interactable = false;

		Delay cameraDelay = XAnimation.Play(cameraAnimation, "shop_camera_tv_zoom", () => {});
		XGameObject.Activate(overlay.gameObject);

		// The overlay fade lasts for the whole camera zoom, and its end starts the advert; the
		// shop canvas fades out in half that time.
		new Tween(
			new FloatValueUpdater((float alpha) => {
				overlay.alpha = alpha;
			}),
			cameraDelay.GetDuration(),
			EaseFunctions.easeInCubic,
			OnTvZoomComplete
		);

		new Tween(
			new FloatValueUpdater(1, 0, (float alpha) => {
				shopCanvasGroup.alpha = alpha;
			}),
			cameraDelay.GetDuration() / 2f,
			EaseFunctions.easeOutCubic
		);
    }

    public void OnTvZoomComplete()
    {
		// The callback reverses the zoom: it returns to the skill tree, fades the overlay out over
		// half the zoom-out and fades the canvas back over all of it.
		App.ShowAd(Save.AdPromptType.Shop, (result) => {
			ShowSkillTree();

			shopAnimator.SetBool("in chair", false);

			Delay cameraDelay = XAnimation.Play(cameraAnimation, "shop_camera_tv_zoom_out", OnTvZoomOutComplete);
			XGameObject.Activate(overlay.gameObject);

			new Tween(
				new FloatValueUpdater(1, 0, (float alpha) => {
					overlay.alpha = alpha;
				}),
				cameraDelay.GetDuration() / 2f,
				EaseFunctions.easeInCubic,
				() => {
					// The ad-watched quip appears only after a full view, once the overlay has
					// cleared.
					if (result == NoodleAdManager.IncentivizedAdResult.Viewed && dialogueBox != null){
						dialogueBox.Show(quips.GetAdWatchedQuip(), 5f);
					}
				},
				true
			);

			new Tween(
				new FloatValueUpdater((float alpha) => {
					shopCanvasGroup.alpha = alpha;
				}),
				cameraDelay.GetDuration(),
				EaseFunctions.easeInQuart
			);

			// Each handled result marks the shop chest as opened, but only Viewed grants a brown
			// chest, which is shown after the zoom-out plus five seconds.
			if (result == NoodleAdManager.IncentivizedAdResult.Failed) {
				NotificationPanel.instance.ShowError("error_show_advert_failure");
				save.OnShopChestOpen();
			} else if (result == NoodleAdManager.IncentivizedAdResult.Skipped) {
				save.OnShopChestOpen();
			} else if (result == NoodleAdManager.IncentivizedAdResult.Viewed) {
                save.OnShopChestOpen();
                save.AddBrownChests(1);
				new Delay(cameraDelay.GetDuration() + 5f, () => {
					ChestManager.instance.StartShowingChests(false, null, false);
				});
			}
         });
    }

	private void OnTvZoomOutComplete()
	{
		XGameObject.Deactivate(overlay.gameObject);
		shopCanvasGroup.interactable = true;
	}

    public void Exit() {
        // Stops repeated exit taps from restarting the music fade and the walk-out.
        if (exiting) {
            return;
        }
        exiting = true;

        if (music.currentAudio != null)
        {
            musicFade = music.VolumeTo(0, 3, () => {
                if (music != null) {
                    Destroy(music.gameObject);
                }
            });

            // Flagged so that it survives the scene load triggered by Shop's fade-out, letting the
            // fade finish and destroy the music object.
            musicFade.dontRemoveOnLoad = true;
        }

        // Shop.Exit plays the fade-out, and that animation's ShowWorld event loads the next scene.
        shop.Exit();
    }

	public void ResetCharacter()
	{
		if (dialogueBox != null)
        {
			dialogueBox.ShowReset(OnResetCharacter);
		}
	}

	/// <summary>
	/// Resets the current character's stats and kills the player on screen. After the fade it sets
	/// currentScene back to previousScene and reloads.
	/// </summary>
	private void OnResetCharacter()
	{
        shopCanvasGroup.interactable = false;
		
		Storage.instance.save.GetCurrentCharacter().Reset();
		player.GetComponentInChildren<PlayerView>().SetDeathMoveDistance(0.1f);
		player.Kill(null);

		dialogueBox.Hide();

		XAnimation.Play(animation, "shop_fade_out_reset", () => {
			currentScene = previousScene;
			App.ReloadScene();
		});

        Analytics.LogCharacterReset(player.characterName);
    }

    void OnDestroy()
    {
		// We might be fading out the music
		if (musicFade == null && music != null){
			Destroy(music.gameObject);
		}
		
		// Start compares this recorded time against quickReturnCutoff on the next visit.
		if(player != null)
		{
		characterExitTimes [player.characterName] = Time.time;
		}

        skillTree.onPurchase -= OnPurchase;
        Save.onCreditCheckFail -= OnCreditCheckFail;
        SettingsPanel.onMusicSet -= OnMusicSet;
        i18n.instance.onLanguageChange -= OnLanguageChange;

        // Closes a queued rating prompt so it does not outlive the scene.
        if (ratingPrompt != null) ratingPrompt.Close();

    }
}
