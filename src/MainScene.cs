/*
 * Runs the gameplay scene. Awake either sends a save with no character to character select or
 * creates the current character, and the player setter wires it into the level generator, camera,
 * UI views and emitters and subscribes to its kill, currency and first-move events. Start then
 * picks an intro path, records which music audio players loop, posts notifications and starts
 * challenges. Update feeds the lifebar and ends looping tracks as the player's row passes level
 * boundaries. OnPlayerKilled settles scores, XP and challenges in the save and plays the death UI,
 * which SkipScoreAnimations can hurry.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;

public class MainScene : BaseScene {
	/// <summary>
	/// Hides BaseScene's member of the same name. It is set true by the first move and false on
	/// death, and gates run-time counting in Update.
	/// </summary>
	public new bool running { get; private set; }
	public new Player player {
		get { return _player; } 
		// Uses save, levelGenerator, lifebar and the other serialized references, so it is
		// assigned only after base.Awake. Timers stay off until OnPlayerFirstMove turns them on.
		set {
			_player = value;
			_player.transform.position = Vector3.zero;
			_player.CalculateIndex();
			_player.Initialize(save.GetCurrentCharacter(), Scene.Main);
			_player.hasHealth.onKilled += OnPlayerKilled;
			_player.onCollectCurrecy += OnCollectCurrency;
			_player.lifebar = lifebar;
			_player.chargeBar = chargeBar;
			_player.SetTimersEnabled(false);
			_player.onMoveStart += OnPlayerFirstMove;
			_player.gameObject.AddComponent<RestrictPlayerToX>();
			_player.levelGenerator = levelGenerator;
			playerView = player.GetComponentInChildren<PlayerView>();
			playerView.skin = CharacterPrefabs.GetCharacterSkin(player.type, save.GetCurrentCharacter().selectedSkin);
			juice.player = _player;
			pointsEmitter.player = _player;
			coinTextEmitter.player = _player;
			keyTextEmitter.player = _player;
			buffsView.player = _player;
			// The second argument is true while the tutorial is unfinished. A sections path is
			// passed only when the settings enable editor sections.
			if (SettingsPanel.GetUseEditorSections()) {
				levelGenerator.Initialize(player, !save.completedTutorial, SettingsPanel.GetEditorSectionsPath());
			} else {
				levelGenerator.Initialize(player, !save.completedTutorial, string.Empty);
			}
			gameBoardView.SetPlayer(_player);
			cameraFollow.targets.Add(_player.transform);
			weaponButton.SetPlayer(player, player.inventory.weaponSlot);
			specialButton.SetPlayer(player, player.inventory.specialSlot);
			inventoryPanel.colors = playerView.uiColors;
			deathBlood.player = player;
		}
	}
	public Animation cameraAnimation;
	public Animation uiAnimation;
	public Animation ambienceAnimation;
	public Juice juice;
	public ChargeBar chargeBar;
	public GameBoardView gameBoardView;
	public Ambience ambience;
	public FollowMulti cameraFollow;
	public ScoreView scoreView;
	public LevelGenerator levelGenerator;
	public Lifebar lifebar;
	public PointsEmitter pointsEmitter;
	public CoinTextEmitter coinTextEmitter;
	public KeyTextEmitter keyTextEmitter;
	public PlayerController[] playerControllers;
	public ItemButton weaponButton;
	public ItemButton specialButton;
	[SerializeField] GameObject devModePanel;
	[SerializeField]
	float deathUiDelay = 1f;
	public BuffsView buffsView;
	public MainSceneCamera cameraController;
    [SerializeField]
    private AudioMixer mainMixer;

	[SerializeField] StatsBreakdown statsBreakdown;
	[SerializeField] HighScoreBreakdown highScores;
	[SerializeField] UnityEngine.UI.Button videoButton;
	[SerializeField] InventoryPanel inventoryPanel;
	[SerializeField] Tutorial tutorial;
	[SerializeField] GameObject deathUiSkipper;
	[SerializeField] ParticleSystem deathPillar;
	[SerializeField] DeathBlood deathBlood;
	[SerializeField] Notification portalNotification;
	[SerializeField] Notification dailyChallengeNotification;
	[SerializeField] Portal portal;
	[SerializeField] Transform portalDestinations;
	[SerializeField] BoostPanelSimple boostPanel;

	Player _player;
	PlayerView playerView;
	/// <summary>
	/// Pending start of the stats breakdown. SkipScoreAnimations finishes it early and OnDestroy
	/// stops it.
	/// </summary>
	BelriNia.Delay cameraEndDelay;
	float runTime;
	/// <summary>
	/// Set by a skip during cameraEndDelay so ShowScore jumps the UI slide-out to its end.
	/// </summary>
	bool skipDeathUiSlideDown;
	/// <summary>
	/// While running, skip taps are ignored, giving 1.5 seconds after a death or a skip.
	/// </summary>
	BelriNia.Delay skipCooldown;

	private SimpleMusicStepper music;
	/// <summary>
	/// Indices of audio players that had a negative loopCount at Start. OnPlayerKilled sets -1
	/// again on the first one still ahead.
	/// </summary>
	private List<int> loopableAudioPlayers;

	/// <summary>
	/// Taken at Start, so the death XP bonus and the boost panel use the boosts active when the run
	/// began.
	/// </summary>
	private List<Boost> xpBoosts;

	public void Reload () {
		App.ReloadScene();
	}

	public void LoadCharacterSelect () {
		App.LoadScene(Scene.CharacterSelect, false);
	}

	public void LoadShopScene()
	{
		App.LoadScene (Scene.Shop, false);
	}

	void StartMusic() {
		if (Singleton<SettingsPanel>.instance.GetMusicEnabled()) {
			music.Play();
		}
	}

	protected void Start() {
		// Awake created no player when the save has no character, and the scene is being left.
		if (_player == null) return;
		music = GameObject.FindGameObjectWithTag("music").GetComponent<SimpleMusicStepper>();
		music.VolumeTo(1f, 3f);

		if (music.currentIndex > 0) {
			// Music from a previous run is playing. Stop it.
			music.Stop();
			music.Reset();
			music.currentIndex = 0;
		}

		loopableAudioPlayers = new List<int>();
		// Scans from currentIndex to the end of the list. A negative loopCount marks a player that
		// keeps looping until Update sets it to 0.
		for (int i = music.GetAudioPlayers().Count, n = music.currentIndex; n < i; ++n) {
			if (music.GetAudioPlayer(n).loopCount < 0) {
				loopableAudioPlayers.Add(n);
			}
		}

		// Three intros: tutorial, arrival from character select, or any other entry such as a
		// reload, which skips the intro animations.
		if (!save.completedTutorial) {
			ambienceAnimation.Play("fog_start_slow");
			uiAnimation.Play("scene_ui_off");
			XAnimation.Play(cameraAnimation, "camera_start_tutorial", () => {
				StartTutorial();
				StartMusic();
				uiAnimation.Play("main_scene_ui_top_slide_in");
			});
		} else {
			// Controllers are bound here only after the tutorial. Before that, StartTutorial hands
			// them to the tutorial.
			for(int i = 0; i < playerControllers.Length; ++i) {
				playerControllers[i].SetPlayer(_player, _player);
			}
			if(previousScene == Scene.CharacterSelect) {
				ambienceAnimation.Play("fog_start_slow");
				uiAnimation.Play("scene_ui_off");
				XAnimation.Play(cameraAnimation, "camera_start", () => {
					// This callback runs when the camera animation ends, so the player may already
					// be dead. The controller then stays off, because OnPlayerKilled disabled it.
					if (cameraController != null && !player.hasHealth.killed) {
						cameraController.enabled = true;
					}
					StartMusic();
					uiAnimation.Play("main_scene_ui_slide_in");
				});
			} else {
				StartMusic();
				ambienceAnimation.Play("fog_start");
				if (cameraController != null && !player.hasHealth.killed) {
					cameraController.enabled = true;
				}
			}
		}

		// The portal number is 1-based. A value of 3 names the third PortalDestination child,
		// inactive ones included. With too few destinations no notification is shown, but the
		// value is still recorded, so it is not tried again.
		int highestPortal = save.HighestPortalAccess();
		if (highestPortal > save.previousPortalNotification) {
			PortalDestination[] destinations = portalDestinations.GetComponentsInChildren<PortalDestination>(true);
			if (destinations.Length >= highestPortal) {
				Notification n = GameObject.Instantiate(portalNotification);
				string destinationName = destinations[highestPortal - 1].name;
				string highlightedDestinationName = Colors.RichTextGreen(destinationName);
				n.SetTextKey("notification_portal_unlock", highlightedDestinationName, Save.portalReachCountRequirement.ToString());
				Singleton<NotificationPanel>.instance.AddNotification(n);
			}
			save.previousPortalNotification = highestPortal;
			save.MarkSignificantChange();
		}

		if (!save.isFirstDailyChallenge && save.dailyChallenge.hasStarted && !save.dailyChallenge.viewed) {
			Singleton<NotificationPanel>.instance.QueueNotification(GameObject.Instantiate(dailyChallengeNotification));
		}

		// Each BeforeRunStart here is paired with AfterRunEnd in OnPlayerKilled and OnDestroy.
		foreach (Challenge c in save.challenges) {
			if (c.hasStarted) {
				c.BeforeRunStart(player, save);
			}
		}

		if (save.dailyChallenge.hasStarted) {
			save.dailyChallenge.BeforeRunStart(player, save);
		}

		xpBoosts = save.GetActiveBoosts(Boost.Type.XP);
	}

	/// <summary>
	/// Called from the tutorial camera animation callback, because the tutorial also drives the
	/// player controllers.
	/// </summary>
	void StartTutorial() {
		tutorial.Initialize(player, playerControllers);
		tutorial.onHopsComplete += () => {
			uiAnimation.Play("main_scene_ui_bottom_slide_in");
		};
		tutorial.onComplete += () => {
			// From here on, a death takes the full scoring path in OnPlayerKilled instead of a
			// reload.
			save.completedTutorial = true;
			XAnimation.Play(cameraAnimation, "camera_tutorial_end", () => {
				if (cameraController != null && !player.hasHealth.killed) {
					cameraController.enabled = true;
				}
			});
		};
	}

	protected override void Awake() {
		base.Awake();

		// With no character saved, this scene is left straight away and the player is never
		// created. Start still runs this frame and returns at once.
		if(!save.HasACharacter())
		{
			currentScene = Scene.Splash;
			LoadCharacterSelect();
		} else {
			// Assigning the property runs the setter's wiring.
			Player p = CharacterPrefabs.GetCharacter(save.currentCharacter).prefab;
			player = GameObject.Instantiate(p, Vector3.zero, Quaternion.identity);

			// Clear any bad references to the gel blobs of the main menu row.
			FollowMulti blobFollow = Singleton<BlobShadowRenderer>.instance.GetComponent<FollowMulti>();
			blobFollow.targets.Clear();
			blobFollow.targets.Add(UnityEngine.Camera.main.transform.root);
			
			currentScene = Scene.Main;
			ambience.ChangeEnvironment(gameBoardView.environments[0]);

			// Applies the current mode first, then follows later changes. OnDestroy removes the
			// subscription.
			OnDevModeSet(Singleton<SettingsPanel>.instance.isDevMode);
			SettingsPanel.onDevModeSet += OnDevModeSet;
		}
	}

	void OnDevModeSet(bool on) {
		devModePanel.SetActive(on);
	}

	public void ShowLeaderboards() {
		Singleton<SettingsPanel>.instance.ShowLeaderboards();
	}

	/// <summary>
	/// For 10 coins with multipliers summing to 0.25, 10 + CeilToInt(2.5) = 13 is deposited. The
	/// boosts are read on each pickup, unlike xpBoosts.
	/// </summary>
	void OnCollectCurrency(int amount, Vector3 position, bool crit) {
		// Coin boosts add to the gold as XP boosts add to the XP: the amount times their summed multipliers, rounded up.
		save.Deposit(amount + Mathf.CeilToInt(amount * Boost.GetMultiplierTotal(save.GetActiveBoosts(Boost.Type.Coin))), false, crit);
	}

	void Update() {
		if (player != null)
		{
			lifebar.level = levelGenerator.GetLevelIndexForRow(player.distance);
			lifebar.levelProgress = levelGenerator.GetLevelProgressForRow(player.distance);

			// Do some checks to see if we should stop the "loopable" tracks.
			const int audioEnvOffset = 8;
			// Looks 8 rows ahead, so a track is told to stop before the player reaches the level
			// boundary. Each threshold sets loopCount to 0 on one fixed audio player index. The
			// conditions are checked every frame, so passed thresholds keep writing 0.
			int index = levelGenerator.GetLevelIndexForRow(player.distance + audioEnvOffset);
			// Audio player 0 depends on distance alone: it stops looping past row 15.
			if (player.distance > 15) {
				music.GetAudioPlayer(0).loopCount = 0;
			} // else (0) Main Menu
			if (index > 0) {
				music.GetAudioPlayer(1).loopCount = 0;
			} // 1 First level
			if (index > 1) {
				// 2 Second level middle loop
				music.GetAudioPlayer(3).loopCount = 0;
			}
			if (index > 2) {
				music.GetAudioPlayer(5).loopCount = 0;
			} // 5 Third level
			if (index > 3) {
				music.GetAudioPlayer(6).loopCount = 0;
			} // 6 4th level
			if (index > 4) {
				music.GetAudioPlayer(9).loopCount = 0;
			} // 9 5th level
			if (index > 5) {
				music.GetAudioPlayer(11).loopCount = 0;
			} // 11 6th level
			if (index > 6) {
				music.GetAudioPlayer(13).loopCount = 0;
			} // 13 7th level
			if (index > 7) {
				music.GetAudioPlayer(15).loopCount = 0;
			} // 15 8th level
			if (index > 8) {
				music.GetAudioPlayer(17).loopCount = 0;
			} // 17 9th level
			if (index > 9) {
				music.GetAudioPlayer(18).loopCount = 0;
			} // 18 10th level



		}

		// Editor-only shortcut that kills the player with the K key.
		if (Application.isEditor && Input.GetKeyDown(KeyCode.K)) {
			player.Kill();
		}

		if (running) {
			// Keep track of run time for analytics
			runTime += Time.deltaTime;
		}
	}

	void OnPlayerKilled (HealthEffector killer) {
		// Sets -1 again on the first loopable player at or after currentIndex, so that track loops
		// during the death screen.
		for (int i = music.GetAudioPlayers().Count, n = music.currentIndex; n < i; ++n) {
			if (loopableAudioPlayers.Contains(n)) {
				music.GetAudioPlayer(n).loopCount = -1;
				break;
			}
		}

		running = false;
		// A tutorial death gives no score, XP or challenge progress; only the scene is reloaded.
		if (!save.completedTutorial) {
			// They didn't complete the tutorial, simply reload the scene
			new BelriNia.Delay(deathUiDelay, Reload);
			return;
		}

		// The pillar stands at the player's x and z, lifted to y 0.1 and rotated 90 degrees about
		// X.
		Vector3 p = player.transform.position;
		p.y = 0.1f;
		Instantiate(deathPillar, p, Quaternion.Euler(90f, 0f, 0f));

		// Strips the clone suffix from the killer's name. With no killer, the name is
		// "lifebar_depleted" if the lifebar ran out, else "unknown".
		string killerName = killer != null ? killer.name.Replace("(Clone)", string.Empty) : lifebar.depleted ? "lifebar_depleted" : "unknown";
		// Read before the high scores are submitted below.
		bool isFirstRun = !save.HasHighScores();
		save.OnDeath(killerName);

		if (Social.localUser.authenticated) {
			Social.ReportScore(player.points, SocialIds.score, OnScoreReported);
			Social.ReportScore(player.distance, SocialIds.distance, OnScoreReported);
			Social.ReportScore(player.bestKillStreak, SocialIds.kill_streak, OnScoreReported);
			Social.ReportScore(player.coins, SocialIds.gold_collected, OnScoreReported);
		}

		// Compared with the best score before submitting: with a best of 500 and 650 points this
		// run, newPoints is 150. If the run falls short, it is negative.
		long newPoints = player.points - save.GetHighScore(Save.ScoreType.Score).amount;
		save.SubmitHighScores(player.points, player.distance, player.coins, player.bestKillStreak);

		CharacterStats stats = save.GetCurrentCharacter();
		// Taken before AddXp, so the breakdown can count up from the old XP.
		long startingXp = stats.xp;

		// With 1000 points and XP multipliers summing to 0.5, bonusXp is 500 and 1500 XP is added.
		long bonusXp = Mathf.CeilToInt(player.points * Boost.GetMultiplierTotal(xpBoosts));

		stats.AddXp(player.points + bonusXp);

		int mostLevelsReached = levelGenerator.GetLevelIndexForRow(player.distance);

		// Counts levels 1 up to the reached index. Index 0 counts nothing.
		for (int x = 1; x <= mostLevelsReached; x ++) {
			save.IncrementLevelReached(x);
		}

		foreach (Challenge c in save.challenges) {
			if (c.hasStarted) {
				c.AfterRunEnd(player, save);
			}
		}

		if (save.dailyChallenge.hasStarted) {
			save.dailyChallenge.AfterRunEnd(player, save);
		}

		save.MarkSignificantChange();

		cameraController.enabled = false;
		lifebar.GetComponent<LifebarAudio>().OnPlayerKilled();

		statsBreakdown.Initialize(save, stats, startingXp, player, bonusXp, isFirstRun, newPoints);
		boostPanel.Initialize(xpBoosts);
		// The high score panel is shown only when high scores existed before this run.
		if (!isFirstRun) {
			highScores.Initialize(save);
			highScores.gameObject.Activate();
		}

		cameraAnimation.Play("camera_end");
		deathUiSkipper.Activate();
		skipCooldown = new BelriNia.Delay(1.5f);

		// After deathUiDelay, the breakdown plays and calls OnStatsBreakdownComplete when done.
		// ShowScore then slides the gameplay UI out.
		cameraEndDelay = new BelriNia.Delay(deathUiDelay, () => {
			if (statsBreakdown != null) {
				statsBreakdown.Play(OnStatsBreakdownComplete);
                ShowScore();
			}
		});

		string destinationName = portal.usedDestination == null ? "none" : portal.usedDestination.name;
		Analytics.LogDeath(player.characterName, runTime, destinationName, player.points, player.distance, player.coins, player.chestsCollected, killerName, save);
	}

	/// <summary>
	/// Ends the skippable phase and slides in the death buttons.
	/// </summary>
	void OnStatsBreakdownComplete () {
		if (deathUiSkipper != null) {
			deathUiSkipper.Deactivate();
		}
        if (uiAnimation != null) {
            uiAnimation.Play("death_ui_buttons_slide_in");
		}
		// The brown chests found in the run are offered for an advert; legend chests are already in the save.
		if (player.brownChestsCollected > 0) {
			ChestManager.instance.PromptToUnlockChests(player.brownChestsCollected, null);
		}
	}

	void OnScoreReported(bool result) {
		if (!result) {
			Debug.LogError("Error reporting score");
		}
	}

	/// <summary>
	/// Runs once: it unsubscribes itself, enables the timers the setter disabled, and starts
	/// run-time counting.
	/// </summary>
	void OnPlayerFirstMove (Index2 delta) {
		_player.onMoveStart -= OnPlayerFirstMove;
		_player.SetTimersEnabled(true);
		running = true;
	}

	/// <summary>
	/// Within the cooldown a tap does nothing. The first tap during cameraEndDelay finishes it,
	/// marks the slide-out to jump, and restarts the cooldown. A later tap finishes a playing
	/// breakdown. The click sound plays for any tap past the cooldown.
	/// </summary>
	public void SkipScoreAnimations() {
		if (skipCooldown != null && skipCooldown.isRunning) {
			return;
		}

		Singleton<SoundEffects>.instance.PlaySound("button click", statsBreakdown.transform.position, null, true);

		if (cameraEndDelay != null && cameraEndDelay.isRunning) {
			skipDeathUiSlideDown = true;
			cameraEndDelay.Finish();
			skipCooldown = new BelriNia.Delay(1.5f);
		} else if (statsBreakdown.playing) {
			statsBreakdown.Finish();
		}
	}

	/// <summary>
	/// Writes the final points, then destroys the ScoreView component, so its text stops changing
	/// but stays on screen.
	/// </summary>
	void ShowScore() {
        uiAnimation.Play("main_scene_ui_slide_out");
		if (skipDeathUiSlideDown) {
			XAnimation.SetNormalizedTime(uiAnimation, 1f);
		}

		long score = player.points;
		scoreView.text.text = score.ToString();

		Destroy(scoreView);
	}

    /// <summary>
    /// Also runs when the scene is left mid-run, so started challenges still get AfterRunEnd.
    /// Stopping cameraEndDelay keeps the breakdown from starting after the scene is gone.
    /// </summary>
    void OnDestroy() {
        if (_player != null) {
			_player.onMoveStart -= OnPlayerFirstMove;
		}

		SettingsPanel.onDevModeSet -= OnDevModeSet;

		foreach (Challenge c in save.challenges) {
		if (c.hasStarted) {
				c.AfterRunEnd(player, save);
			}
		}

		if (save.dailyChallenge.hasStarted) {
			save.dailyChallenge.AfterRunEnd(player, save);
		}

		if (cameraEndDelay != null) {
			cameraEndDelay.Stop(false);
		}
	}
}
