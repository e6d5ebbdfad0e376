using UnityEngine;

/// <summary>
/// Modifies the time scale for a set amount of time.
/// </summary>
public class TimeDilationItem : DurationItem {

	public float timescale = .5f;

	public override void Use(Player player) {
		base.Use(player);

		// cancel debuff if there is one (this is a quick fix)
		var stuckDebuff = player.HasBuff<StuckDebuff>();
		if (stuckDebuff != null)
			stuckDebuff.Complete();

		TimeManager.instance.TimescaleTo(timescale, fadeDuration);
	}

	/// <summary>
	/// Runs on the time manager's stepper so the item's duration follows the dilated timescale.
	/// </summary>
	protected override Stepper stepper {
		get {
			return TimeManager.instance.stepper;
		}
	}

	protected override void OnComplete() {
		if (player != null)
			SoundEffects.instance.PlaySound("time dilation reverse", player.transform.position, null, false);
		// The timescale is faded back to normal even when the player is gone.
		TimeManager.instance.TimescaleTo(1, fadeDuration);
		base.OnComplete();
	}
}
