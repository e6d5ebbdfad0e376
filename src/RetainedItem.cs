/*
 * Base for items whose effect lasts until OnComplete. Use applies optional effects: locking
 * controls, making the player unhurtable, an overlay, paused bars and a scaled view. OnComplete
 * fades the overlay out and raises onComplete. It undoes the player effects only if the player
 * exists and isn't killed, then destroys the item. Update keeps the item on the player when
 * followPlayer is set.
 */
using UnityEngine;

public abstract class RetainedItem : Item {

	public event System.Action onComplete;

	[SerializeField]
	protected Sprite overlaySprite;

	[SerializeField]
	protected float fadeDuration = 4f;
	[SerializeField]
	protected Color uiColor = Color.red;

	[SerializeField]
	protected bool followPlayer = true;
	[SerializeField]
	protected bool canBeHurt = true;

	[SerializeField]
	protected bool pauseLifebar;
	[SerializeField]
	protected bool pauseChargebar;

	[SerializeField]
	protected bool blocksPlayerControls;
	[SerializeField]
	protected bool resetChargeBarOnComplete;

	[SerializeField]
	public bool canReset = true;

	private bool playerCouldBeController;

	[SerializeField]
	protected float scale = 1f;

	public override void Use(Player player) {
		base.Use(player);
		if (blocksPlayerControls) {
			// Remembers the previous control state so completion restores it rather than forcing
			// it on.
			playerCouldBeController = player.canBeControlled;
			player.canBeControlled = false;
		}

		if (!canBeHurt) {
			HasHealth playerHealth = player.hasHealth;
			if (playerHealth != null) playerHealth.enabled = false;
		}

		if (overlaySprite != null) {
			SpecialOverlay.instance.FadeIn(overlaySprite, uiColor, fadeDuration);
		}

		if (pauseLifebar) player.lifebar.paused = true;
		if (pauseChargebar) player.chargeBar.paused = true;

		if (scale != 1f) player.GetComponentInChildren<PlayerView>().ScaleToSize(scale, fadeDuration);
	}

	protected virtual void OnComplete() {
		if (overlaySprite != null) {
			SpecialOverlay.instance.FadeOut(fadeDuration);
		}

		if (onComplete != null) onComplete();

		// For a missing or killed player, the undo below is skipped, but the overlay fade and the
		// event above still run.
		HasHealth playerHealth = player != null ? player.hasHealth : null;
		if (player != null && playerHealth != null && playerHealth.killed == false) {
			if (blocksPlayerControls) {
				player.canBeControlled = playerCouldBeController;
			}
			
			if (!canBeHurt) {
				playerHealth.enabled = true;
			}

			if (pauseLifebar) player.lifebar.paused = false;
			if (pauseChargebar) player.chargeBar.paused = false;

			if (scale != 1f) player.GetComponentInChildren<PlayerView>().ScaleToSize(1f, fadeDuration);

			// Adjusts by -999 charges to empty the charge bar.
			if (resetChargeBarOnComplete) player.chargeBar.AdjustCharges(-999, false);
		}

		Destroy(gameObject);
	}

	protected virtual void Update() {
		if (player != null && followPlayer == true) {
			transform.position = player.transform.position;
		}
	}

	/// <summary>
	/// Here a reset only replays the use sound.
	/// </summary>
	public virtual void Reset() {
		PlaySound();
	}

}
