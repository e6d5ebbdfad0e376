/*
 * Shows and grants a chest reward that unlocks a character skin. Initialize spawns a
 * PortraitRenderer in the world, shows its texture in the RawImage, tints the glow by tier and
 * prepares a GifMaker. ApplyToSave spins the portrait and adds the skin to the character's saved
 * stats. CreateShareInfo records the portrait as a GIF on first use and reuses that file on later
 * calls. This component owns the portrait renderer and destroys it when re-initialized or
 * destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChestRewardColor : ChestReward, Shareable {
	[SerializeField] private RawImage image;
	[SerializeField] private PortraitRenderer portraitRendererPrefab;

	[SerializeField] private Image glow;

	private const string SKIN_REWARD_COMMON_FORMAT = "{0} {1}!";
	private const string SKIN_REWARD_FORMAT = "{0} {1} {2}!";

	/// <summary>
	/// Requires data to be a ChestRewardSkinData; with any other type the as-cast yields null and
	/// the property access throws.
	/// </summary>
	public Character character {
		get {return (data as ChestRewardSkinData).character;}
	}
	public Texture skin {
		get {return (data as ChestRewardSkinData).skin;}
	}

	private PortraitRenderer portraitRenderer;
	private static int numPortraits = 0;

	public override void Initialize (Save save) {
		base.Initialize(save);

		// Re-initializing replaces the renderer from the previous call instead of keeping a second
		// one alive.
		DestroyPotraitRenderer();

		// The static counter is shared by every instance and cycles 1..9 then 0, so renderers sit
		// at x = 0 to 45 in steps of 5 (y = 100). For example, the third instance gets x = 15, so
		// live portraits are kept apart.
		numPortraits = (numPortraits + 1) % 10;
		Vector3 pos = new Vector3(5 * numPortraits, 100, 0);
		portraitRenderer = Object.Instantiate(portraitRendererPrefab, pos, Quaternion.identity);
		portraitRenderer.SetCharacter(character, skin);
		image.texture = portraitRenderer.texture;

		if (glow != null) {
			glow.color = XColor.GetTransparent(tierColor, 0.59f);
		}

		// Every instance writes to the same path, so a newer GIF replaces an older one.
		var filepath = Application.persistentDataPath + "/skin_reward.gif";
		gifMaker = new GifMaker(filepath, 10, System.Threading.ThreadPriority.BelowNormal);
	}
	private void DestroyPotraitRenderer() {
		if (portraitRenderer != null) {
			Destroy(portraitRenderer.gameObject);
		}
	}
	protected override void UpdateText () {
		base.UpdateText();

		if (data == null) {
			return;
		}

		if (data.tier == ChestReward.Tier.Common) {
			text.text = string.Format(SKIN_REWARD_COMMON_FORMAT, CharacterPrefabs.GetCharacterName(character), i18n.GetString("skin"));
		} else {
			text.text = string.Format(SKIN_REWARD_FORMAT, data.tier.ToString(), CharacterPrefabs.GetCharacterName(character), i18n.GetString("skin"));
		}
	}

	protected override void OnDestroy () {
		base.OnDestroy();
		DestroyPotraitRenderer();
		// Stops the recording timer if it is still running when this reward goes away.
		if (gifRecordTimer != null && gifRecordTimer.isRunning) {
			gifRecordTimer.Stop(false);
		}
	}

	protected override void ApplyToSave (Save save) {
		Vector3 position = transform.position;
		// Plays the sound at horizontal position 0 but at this reward's height and depth.
		position.x = 0;
		Singleton<SoundEffects>.instance.PlaySound("cloth", position);

		portraitRenderer.SetSpinning(true);

		CharacterStats characterStats = save.GetCharacter(character);
		characterStats.AddSkin(skin.name);
		Storage.instance.save.MarkSignificantChange();
	}

	BelriNia.Delay gifRecordTimer;
	GifMaker gifMaker;
	bool gifCreated = false;

	public void CreateShareInfo (System.Action<string, string> onComplete) {
		var shareText = string.Format(i18n.GetString("notification_skin_unlock_share"), CharacterPrefabs.GetCharacterName(this.character));
		// After the first write, the cached file is reused, so later shares skip re-rendering.
		if (gifCreated) {
			onComplete(shareText, gifMaker.filepath);
		} else {
			StartCoroutine (
				gifMaker.WriteGif(portraitRenderer.GetGifFrames(25), 2.5f, () => {
					gifCreated = true;
					onComplete(shareText, gifMaker.filepath);
				})
			);
		}
	}
}
