/*
 * Runs the character-select screen, where a row of player objects stands on a board, one per
 * character prefab, with the selected one centred and spinning. Awake picks the starting index,
 * spawns every player offset by that index and wires the selected player's move-end callback.
 * Start runs consent-gated ad and analytics setup, queues notifications and plays an entry
 * animation that depends on the previous scene. Left and Right shift every player one cell and
 * move the selection, while Go, Shop and Unlock act on the selected player. The movedThisFrame
 * flag is cleared in FixedUpdate and, together with the paused and enabled checks, blocks further
 * moves and clicks until the next physics step.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using ChampapIOS.Assets.Scripts.GoogleAnalytics;
using Heyzap;
using Prime31;
using BelriNia;

public class CharacterSelectScene : BaseScene {
	public GameBoard board;
	public GameBoardView boardView;
	public bool ifStartNoodleNews = false;
	/// <summary>
	/// Speed given to every Spinner added in InstantiatePlayer, and the value the spinner ramps up
	/// to after Unlock.
	/// </summary>
	public float spinSpeed;

	public Animation cameraAnimation;
	public Animation uiAnimation;

	public GameObject characterPanel;
	public CharacterUnlockPanel unlockPanel;

	public Transform soundPosition;
	public TransformPulser currencyPulser;

	public PlayerTrail trailPrefab;

	[SerializeField] private GameObject bottomLeftButtons;
	[SerializeField] private Material iconMaterial;
	[SerializeField] private Material iconMaterialBlack;
	[SerializeField] private Text characterName;

	[SerializeField] private Animator tutorialAnimator;
	[SerializeField] private CharacterSelectTutorialEvents tutorialEvents;
	public bool ifFirstLaunch = true;
	/// <summary>
	/// Read from the "LaunchTime" PlayerPrefs key in Start; ShowNoodleCreative only shows a
	/// creative once this is above 3.
	/// </summary>
	public int LaunchCounter = 0;
	[SerializeField] private Animator colorPaletteButton;
	[SerializeField] private Animator chestsButton;
	[SerializeField] private Animator dailyChallengeButton;
	
	[SerializeField] private Animator boostButton;

	[SerializeField] private ShopButton shopButton;
	[SerializeField] private Notification boostNotificationPrefab;
	[SerializeField] private FreeChestNotification freeChestNotification;

	private SimpleMusicStepper music;
	private List<Player> characters;
	private List<PlayerView> characterViews;
	/// <summary>
	/// Shared index into characters, characterViews and CharacterPrefabs.instance.characters, which
	/// stay aligned because players are appended in prefab order.
	/// </summary>
	private int currentIndex;

	private static HZIncentivizedAd.AdDisplayListener _heyzapIncentivzedListener;
	private static Action LayAd;
	private static Action ShowGDPRContinueOnBasis;
	private static Action ShowGDPRTurnSwitch;

	/// <summary>
	/// Raised in Awake with whether the save owns any character, and with true after a successful
	/// Unlock.
	/// </summary>
	public static event Action<bool> onHasCharacterCheck;

	/// <summary>
	/// Holds a Character value cast to int, with -1 meaning none; Awake clears it only when a
	/// prefab of that type is found, otherwise it stays pending.
	/// </summary>
	public static int requestedCharacter = -1;

	/// <summary>
	/// Kept so that a second palette tap can finish the running spin tween before starting a new
	/// one that writes the same spinner speed.
	/// </summary>
	private BelriNia.Tween skinChangeSpin;
	private bool movedThisFrame;
	
	/// <summary>
	/// Go sets enabled to false, so after Go this stays true and every gated input is ignored for
	/// the rest of the scene.
	/// </summary>
	private bool disabled {
		get {
			return movedThisFrame || App.IsPaused() || !enabled;
		}
	}

	protected override void Awake() {
		base.Awake();

		music = GameObject.FindGameObjectWithTag("music").GetComponent<SimpleMusicStepper>();
		// The stepper is stopped when its currentIndex is 1 or more, before Play runs again only
		// if music is enabled in settings.
		if (music.currentIndex >= 1) {
			music.Stop();
		}
		if (SettingsPanel.instance.GetMusicEnabled()) {
			music.Play();
		}
		music.VolumeTo(1f, 2f);

		int charCount = CharacterPrefabs.instance.characters.Count;
		// A pending requestedCharacter takes priority over the saved current character; if nothing
		// matches, currentIndex keeps its previous value (0 on a fresh instance). Example: request
		// 2 and the prefab at list position 4 has type 2, so currentIndex becomes 4 and the
		// request resets to -1.
		for (int i = 0; i<charCount; i++) {
			
			Character character = CharacterPrefabs.instance.characters[i].prefab.type;

			if (requestedCharacter > -1) {
				// If requested character is available, just return its Index
				if ((int)character == requestedCharacter) {
					currentIndex = i;
					requestedCharacter = -1;
					break;
				}
			}
			// Else just set it now
			else {
				if (save.currentCharacter == character) {
					currentIndex = i;
					break;
				}
			}
		}

		// InstantiatePlayer appends to both lists and then reads them back by atIndex, so players
		// must be created in ascending order after currentIndex is settled.
		characters = new List<Player>(charCount);
		characterViews = new List<PlayerView>(charCount);
		for (int i = 0; i < charCount; i++) {
			InstantiatePlayer(CharacterPrefabs.instance.characters[i].prefab, i);
		}

		SetSelectedPlayer(currentIndex, false);
		// Called directly so an owned selected character starts spinning at once instead of
		// waiting for a move to end.
		OnMoveEnd();

		if (onHasCharacterCheck != null) {
			onHasCharacterCheck(save.HasACharacter());
		}
		
		// Both handlers are removed in OnDestroy.
		tutorialEvents.onComplete += OnTutorialComplete;
		i18n.instance.onLanguageChange += OnLanguageChange;
	}

	void OnDestroy() {
		tutorialEvents.onComplete -= OnTutorialComplete;
		i18n.instance.onLanguageChange -= OnLanguageChange;
	}

	void OnLanguageChange() {
		UpdateCharacterName(currentIndex);
	}
	public void ShowNoodleCreative() {
		// The single & evaluates HasPendingCreative even when the counter is 3 or less.
		if (LaunchCounter > 3 & NoodleNewsClient.HasPendingCreative()) {
			NoodleNewsClient.ShowCreative();
			Debug.Log("[CharacterSelectScene] Should show Creative now !!!");
		}

	}
	protected void Start () {
		LaunchCounter = PlayerPrefs.GetInt("LaunchTime",0);
		Debug.Log("[CharacterSelectScene] LaunchCounter at CharacterSelect Scene is " + LaunchCounter);
		
		// The callback runs once consent is known: analytics starts only when tracking is allowed,
		// while the ad SDK always starts, receives the consent flag and is passed 1 or 0 for
		// whether ads were removed.
		Noodle.Gdpr.UI.GdprConsentPopupWindow.ShowIfRequired((isTrackingAllowed) => {
            // Initialize tracking services
            if (isTrackingAllowed) {
                FlurryAnalytics.startSession("YOUR_FLURRY_API_KEY", false);
            }
			HeyzapAds.SetGdprConsent(isTrackingAllowed);
			Debug.Log("[NoodleAdManager] InitializeNetwork");
			
			bool removedAds = false;
			// A failure reading Storage is logged and leaves removedAds false, so ad startup still
			// continues.
			try {
				if(Storage.instanceExists && Storage.instance.save.adsRemoved) removedAds = true;
			}catch (System.Exception ex) {
				Debug.LogError("[NoodleAdManager] Exception caught in InitService. Couldnt query Storage.instance.save.adsRemoved " + ex);
			}

			int removedAdsInt = removedAds ? 1 : 0;
			HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID",removedAdsInt);
			HZIncentivizedAd.SetDisplayListener (NoodleAdManager._heyzapIncentivzedListener); 
			
			HeyzapAds.ShowDebugLogs();
			NoodleNewsClient.StartSession("google", !isTrackingAllowed); 
            // Invoke finds the method by name, so renaming ShowNoodleCreative breaks this delayed
            // call.
            Invoke("ShowNoodleCreative", 2f );

		}	);

		if (save.dailyChallenge.complete) {
			NotificationPanel.instance.ShowDailyChallengeComplete();
		}

		// Each completed starting challenge tells its reward (a revealed hero) once, and is cleared.
		foreach (Challenge challenge in save.ClearCompleteChallenges()) {
			string description = challenge.reward.GetDescriptionString();
			if (description != null) {
				NotificationPanel.instance.ShowMessage(null).text.text = description;
			}
		}

		// Once per ready free chest, until the shop's chests are seen.
		if (save.freeChestReady && !save.notifiedOfFreeChest) {
			NotificationPanel.instance.QueueNotification(Instantiate(freeChestNotification));
		}

		// Coming from the splash hides the panels and plays the camera intro, with SlideInUI
		// starting 2 seconds before that clip ends, e.g. 5 seconds remaining gives a 3 second
		// delay. Coming from the shop only fades the overlay out, and any other scene slides the
		// UI in at once.
		if (currentScene == Scene.Splash) {
			if (SplashScene.instance != null) {
				SplashScene.instance.canvasAnimation.Play("splash_end");
			}
			characterPanel.SetActive(false);
			bottomLeftButtons.SetActive(false);
			var afterFirst = XAnimation.Play(cameraAnimation, "char_select_camera_start", () => {});
			new BelriNia.Delay(afterFirst.timeRemaining-2f, SlideInUI);
		}else if (currentScene == Scene.Shop) {
			uiAnimation.Play("overlay_fade_out");
		}else{
			SlideInUI();
		}
		
		// Set only after the checks above, because they need the previous scene.
		currentScene = Scene.CharacterSelect;
	}

	private void OnTutorialComplete() {
		UpdateRevealedState(currentIndex);
	}

	private void SlideInUI() {
		// The character panel appears only if the selected character is owned; with no owned
		// character at all, the tutorial is shown instead of the slide-in.
		if (save.HasCharacter(CharacterPrefabs.instance.characters[currentIndex].prefab.type)) {
			characterPanel.SetActive(true);
		}

		if (save.HasACharacter()) {
			uiAnimation.Play("char_select_ui_slide_in");
		} else {
			// Activate with animation state info.
			tutorialAnimator.gameObject.Activate();
		}
	}
	
	void Update () {
		// Polls the save every frame; the parent object is toggled to hide a button, and the
		// animator's "shining" flag is set only while it is visible.
		boostButton.transform.parent.gameObject.SetActive((save.GetActiveBoosts(Boost.Type.XP).Count > 0));
		dailyChallengeButton.transform.parent.gameObject.SetActive(!save.isFirstDailyChallenge);
		if (dailyChallengeButton.gameObject.activeInHierarchy) {
			dailyChallengeButton.SetBool("shining", !save.dailyChallenge.viewed && save.dailyChallenge.hasStarted);
		}
		chestsButton.transform.parent.gameObject.SetActive(save.hasChests);
		if (chestsButton.gameObject.activeInHierarchy) {
			chestsButton.SetBool("shining", save.hasChests);
		}
		if (colorPaletteButton.gameObject.activeInHierarchy) {
			// GetCharacter is null for unowned characters, so the palette only shines for an owned
			// one with more than one skin and some unviewed.
			var character = save.GetCharacter(characters[currentIndex].type);
			if (character != null) {
				colorPaletteButton.SetBool("shining", character.GetSkinCount() > 1 && character.HasUnviewedSkins());
			}
		}
	}

	private void FixedUpdate() {
		// Clearing here makes the input gate last until the next physics step rather than one
		// rendered frame.
		movedThisFrame = false;
	}

	private void InstantiatePlayer(Player playerPrefab, int atIndex) {
		// Create Player GameObject
		int index = -atIndex+currentIndex;
		Vector3 startPosition = board.GetCellPosition(new Index2(index, 0));
		var player = Instantiate(playerPrefab, startPosition, Quaternion.identity);

		player.stepSoundAtEnd = true;

		// Move durations are staggered by index mod 3 (0 loses 0.2, 1 loses 0.1, 2 is unchanged),
		// so neighbouring players finish a shared move at different times.
		if (atIndex%3==0) {
			player.duration -= 0.2f;
		}
		else if (atIndex%3==1) {
			player.duration -= 0.1f;
		}

		// Create Trail
		PlayerTrailGenerator playerTrail = player.transform.Find("trail").GetComponent<PlayerTrailGenerator>();
		playerTrail.trailPrefab = trailPrefab;
		
		// Add Spinner
		Spinner spinner = player.gameObject.AddComponent<Spinner>();
		spinner.speed = spinSpeed;
		// Starts disabled; OnMoveEnd or Unlock enables it for the selected owned character.
		spinner.enabled = false;

		characters.Add(player);
		
		var playerView = player.GetComponentInChildren<PlayerView>();
		characterViews.Add(playerView);
		
		// Customize Player for this Scene
		var character = characters[atIndex].type;

		var stats = save.GetCharacter(character);
		// A null stats entry means the character is not owned, so its icon is shown; the icon
		// material is the revealed or the black one.
		characterViews[atIndex].ShowIcon(stats == null, GetIconMaterial(atIndex));

		if (stats != null) {
			string skinName = stats.selectedSkin;
			stats.ViewSkin(skinName);
			characterViews[atIndex].skin = CharacterPrefabs.GetCharacterSkin(character, skinName);
		}
	}

	private Material GetIconMaterial(int characterIndex) {
		return save.IsCharacterRevealed(characters[characterIndex].type) ? iconMaterial : iconMaterialBlack;
	}
	
	public void Left(BaseEventData eventData) {
		// A null eventData lets code call this; otherwise the event is treated as a pointer event,
		// and drag releases are ignored. The tutorial click is reported even if MoveAll rejects
		// the move.
		if (eventData == null || !((PointerEventData)eventData).dragging)
			{MoveAll(new Index2(-1, 0)); tutorialEvents.OnClick();}
	}

	public void Right(BaseEventData eventData) {
		if (eventData == null || !((PointerEventData)eventData).dragging)
			{MoveAll(new Index2(1, 0)); tutorialEvents.OnClick();}	
	}

	public void ClickPlayer(BaseEventData eventData) {
		if (eventData == null || !((PointerEventData)eventData).dragging) {
			ClickPlayer();
		}
	}

	public void ClickPlayer(bool markForAttack=true) {
		if (disabled) return;

		var player = characters[currentIndex];
		if (markForAttack) {
			characterViews[currentIndex].MarkForAttack();
		}
		
		// A zero-delta move acts as an in-place hop, and setting movedThisFrame blocks a second
		// click in the same physics step.
		player.Move(new Index2(0, 0), 0f, false, true);
		movedThisFrame = true;
	}

	public void IncrementColorPalette() {
		// GetCharacter must return an owned entry here, since its result is used without a null
		// check.
		save.SetCurrentCharacter(characters[currentIndex].type);
		
		var character = save.GetCharacter(characters[currentIndex].type);
		string skin = character.SelectNextSkin();
		character.ViewSkin(skin);
		characterViews[currentIndex].skin = CharacterPrefabs.GetCharacterSkin(characters[currentIndex].type, skin);
		
		// Finishing the previous tween first keeps two tweens from writing spinner.speed at once.
		if (skinChangeSpin != null && skinChangeSpin.isRunning) skinChangeSpin.Finish();

		Player player = characters[currentIndex];
		characterViews[currentIndex].SetState(PlayerView.State.Standing);

		Spinner spinner = player.gameObject.GetComponent<Spinner>();

		var eulerAngles = player.gameObject.transform.eulerAngles;
		// Turns the player 50 degrees in its spin direction, then the tween eases speed from 58
		// times its current value back down over 0.5 seconds, e.g. 3 goes from 174 to 3.
		eulerAngles = new Vector3(0, (spinner.IsReversed()? -50 : 50), 0);
		player.gameObject.transform.eulerAngles = eulerAngles;
		
		skinChangeSpin = new BelriNia.Tween(
			new BelriNia.FloatValueUpdater(spinner.speed * 58, spinner.speed, tempSpinSpeed => spinner.speed = tempSpinSpeed), .5f, EaseFunctions.linear
		);

		Singleton<SoundEffects>.instance.PlaySound("whip loud", Camera.main.transform.position);
	}
	
	public void OpenChests() { 
		ChestManager.instance.StartShowingChests(true, null, false); 
	}
	public void ShowBoosts() { 
		NotificationPanel.instance.AddNotification(Instantiate(boostNotificationPrefab)); 
	}

	public void Go() {
		if (disabled) return;
		enabled = false;

		// Lower indices sit at positive x and move +1, higher ones move -1, so every other player
		// steps one cell away from the selected one.
		for (int i = 0; i < characters.Count; i++) {
			if (i < currentIndex) {
				characters[i].Move(new Index2(1, 0));
			} else if (i > currentIndex) {
				characters[i].Move(new Index2(-1, 0));
			}
		}

		Player player = characters[currentIndex];
		Singleton<SoundEffects>.instance.PlaySound(player.specialSound, soundPosition.position);
		Singleton<SoundEffects>.instance.PlaySound("whip", soundPosition.position);

		// Disable spinner.
		player.onMoveEnd -= OnMoveEnd;
		player.GetComponent<Spinner>().enabled = false;

		// Rotate forward.
		player.gameObject.rotateTo(Vector3.zero, 1f, EaseFunctions.easeOutCubic);
		
		PlayerView playerView = player.GetComponentInChildren<PlayerView>();
		playerView.SetState(PlayerView.State.Standing, true);

		player.Move(new Index2(0, 0), 0f);

		// Slide out UI
		uiAnimation.Play("char_select_ui_slide_out");
		save.SetCurrentCharacter(characters[currentIndex].type);
		// The next scene loads 2 seconds later, giving the slide-out time to play.
		new BelriNia.Delay(2f, () => {
			App.LoadNextSceneAsync();
		});
	}

	public void Shop() {
		if (disabled) return;
		
		save.SetCurrentCharacter(characters[currentIndex].type);

		var character = characters[currentIndex];
		
		character.onMoveEnd -= OnMoveEnd;
		character.GetComponent<Spinner>().enabled = false;

		
		// Two downward moves in a row; the second waits one move duration so it starts when the
		// first ends. The shop loads when the overlay fade-in finishes.
		character.Move(new Index2(0, -1), 0f, true);
		new BelriNia.Delay(character.duration, () => {
			character.Move(new Index2(0, -1), 0f, true);
		});
		
		XAnimation.Play(uiAnimation, "overlay_fade_in", () => {
			App.LoadScene(Scene.Shop);
		});
	}

	public void ToggleUnlock() {
		// Taps are ignored while the reveal animation plays, so the panel cannot be toggled
		// mid-reveal.
		if (disabled || unlockPanel.revealAnimation.isPlaying) return;
		if (unlockPanel.isOpen) {
			CancelUnlock();
		}
		else {
			StartUnlock();
		}
	}
	
	public void StartUnlock() {
		if (disabled) return;
		// The confirm panel opens only when the cost is affordable; otherwise the tap does
		// nothing.
		if (!save.CanAfford(CharacterPrefabs.instance.characters[currentIndex].cost)) return;
		Singleton<SoundEffects>.instance.PlaySound("sword grab", soundPosition.position);
		unlockPanel.OpenConfirm();
	}

	public void CancelUnlock() {
		if (disabled) return;
		Singleton<SoundEffects>.instance.PlaySound("sword grab", soundPosition.position);
		unlockPanel.CloseConfirm();
	}

	public void Unlock() {
		int cost = CharacterPrefabs.instance.characters[currentIndex].cost;
		// Affordability is checked again because the coin count may have changed since the confirm
		// opened.
		if (disabled || !save.CanAfford(cost)) return;
		Player player = characters[currentIndex];
		Character character = player.type;

		Singleton<SoundEffects>.instance.PlaySound("bubble pop", soundPosition.position);
		characterViews[currentIndex].ShowIcon(false, iconMaterial);
		// GetCharacter is read only after AddCharacter, because before it the entry is null for an
		// unowned character.
		save.Deduct(cost);
		save.AddCharacter(character);
		save.SetCurrentCharacter(character);

		var skinName = save.GetCharacter(character).selectedSkin;
		characterViews[currentIndex].skin = CharacterPrefabs.GetCharacterSkin(character, skinName);
		
		if (onHasCharacterCheck != null) {
			onHasCharacterCheck(true);
		}
		
		unlockPanel.gameObject.SetActive(false);
		characterPanel.SetActive(true);
		
		Spinner spinner = player.GetComponent<Spinner>();	
		// The spinner is reset, set to forward spin, and its speed ramps from 0 to spinSpeed over
		// 2 seconds.
		spinner.Reset();
		spinner.SetReversed(false);
		spinner.enabled = true;
		
		new BelriNia.Tween(new BelriNia.FloatValueUpdater(0, spinSpeed, amount => {
			spinner.speed = amount;
		}), 2f);
		characterViews[currentIndex].SetState(PlayerView.State.Standing, true, -1);

		// Hops without marking the character for attack.
		ClickPlayer(false);
		UpdateCharacterName(currentIndex);

		Analytics.LogCoinsSpent(player.characterName, "character_unlock", cost);
	}

	private void MoveAll(Index2 delta) {
		int newIndex = currentIndex + delta.x;
		// Out-of-range moves are ignored, e.g. with 5 characters and currentIndex 4, a move right
		// gives 5 and does nothing.
		if (disabled || newIndex < 0 || newIndex >= characters.Count) return;

		// Stop Current Player Rotation & ignore next move end.
		Player player = characters[currentIndex];
		// The old player's callback is removed so its move end cannot restart its spinner;
		// SetSelectedPlayer subscribes the new one.
		player.onMoveEnd -= OnMoveEnd;
		player.GetComponent<Spinner>().enabled = false;

		// Setup up next player
		currentIndex = newIndex;
		// A move to the left reverses the new player's spin direction.
		SetSelectedPlayer(currentIndex, delta.x < 0);

		unlockPanel.CloseConfirm();
		if (!tutorialAnimator.gameObject.activeSelf) {
			characterName.gameObject.Activate();
		}

		for (int i = 0; i < characters.Count; i++) {
			characters[i].Move(delta, 0f, save.HasCharacter(characters[i].type));
		}

		movedThisFrame = true;
	}

	/// <summary>
	/// The parameter shadows the currentIndex field.
	/// </summary>
	private void SetSelectedPlayer(int currentIndex, bool reversed) {
		Player player = characters[currentIndex];
		Spinner spinner = player.GetComponent<Spinner>();	
		spinner.SetReversed(reversed);
		player.onMoveEnd += OnMoveEnd;

		// Set Unlock Panel Values
		unlockPanel.SetCost(CharacterPrefabs.instance.characters[currentIndex].cost);
		// Before the first character is owned and while the tutorial runs, the tutorial controls
		// these panels.
		if (save.HasACharacter() || tutorialEvents.isComplete) {
			UpdateRevealedState(currentIndex);
		}
		UpdateCharacterName(currentIndex);
	}

	private void UpdateRevealedState(int index) {
		Character character = characters[index].type;
		bool locked = !save.HasCharacter(character);
		bool revealed = save.IsCharacterRevealed(character);
		// Owned and revealed shows the character panel; locked and revealed shows the unlock
		// panel; an unrevealed character shows neither.
		characterPanel.SetActive(!locked && revealed);
		unlockPanel.gameObject.SetActive(locked && revealed);
	}

	private void UpdateCharacterName(int index) {
		Character character = characters[index].type;
		Challenge challenge = save.GetCharacterRevealChallenge(index);
		// With no reveal challenge, a character counts as selectable even if unrevealed; the level
		// is appended only when stats exist, i.e. when owned.
		if (save.IsCharacterRevealed(character) || challenge == null) {
			// Character is selectable.

			// Show level number progress
			var stats = save.GetCharacter(character);
			string name = characters[currentIndex].characterName;
			if (stats != null) {
				name += $" - {i18n.GetString("label_character_level")} " + stats.GetLevel();
			}
			characterName.text = name;

			if (stats != null) {
				colorPaletteButton.gameObject.SetActive(stats.GetSkinCount() > 1);
				shopButton.SetCharacterStats(stats);
			}
		} else {
			// Character is locked by a challenge.
			string progress = challenge.GetProgressString();
			// Progress is appended in parentheses, or left out when the challenge reports none.
			progress = progress == null ? string.Empty : string.Format(" ({0})", progress);
			// When descriptionParams are present they are formatted into the localized
			// description; otherwise the key's text is used as is.
			if (challenge.descriptionParams != null) {
				characterName.text = i18n.GetString("challenge") + "\n" + 
				                     string.Format(i18n.GetString(challenge.descriptionKey), challenge.descriptionParams) + progress;
			} else {
				characterName.text = i18n.GetString("challenge") + "\n" + i18n.GetString(challenge.descriptionKey) + progress;
			}
		}
	}

	private void OnMoveEnd() {
		// Only owned characters resume spinning after a move; locked ones stay still.
		if (save.HasCharacter(characters[currentIndex].type)) {
			Spinner spinner = characters[currentIndex].GetComponent<Spinner>();
			spinner.enabled = true;
		}
	}
}
