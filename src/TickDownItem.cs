/*
 * Base for items that act a fixed number of times. Use calls Reset, which restores the count and
 * cooldown and fires the first tick at once. With autoTick on, Update ticks again every
 * autoTickCooldown seconds. Each Tick calls OnTick, decrements the count and calls OnComplete when
 * it hits zero, or straight away if the player is gone.
 */
using UnityEngine;

public abstract class TickDownItem : RetainedItem {
	[SerializeField] private int ticks = 3;
	[SerializeField] private bool autoTick = true;
	[SerializeField] protected float autoTickCooldown = 1;

	protected int ticksRemaining;
	private float cooldown;

	public override void Use(Player player) {
		base.Use(player);
		Reset();
	}

	protected override void Update() {
		base.Update();
		if (autoTick) {
			cooldown -= Time.deltaTime;
			if (cooldown <= 0)
				Tick();
		}
	}

	protected void Tick() {
		if (player == null) {
			OnComplete();
		}
		else if (ticksRemaining > 0) {
			if (followPlayer)
				transform.position = player.transform.position;
			OnTick();
			ticksRemaining--;
			// With 3 ticks and a 1 s cooldown, OnTick runs at use, at 1 s and at 2 s, and
			// OnComplete follows the third.
			if (ticksRemaining == 0)
				OnComplete();
			cooldown = autoTickCooldown;
		}
		else
			OnComplete();
	}

	/// <summary>
	/// Lets subclasses postpone the next automatic tick by a full cooldown.
	/// </summary>
	protected void ResetAutoTickCooldown() {
		cooldown = autoTickCooldown;
	}

	public override void Reset() {
		base.Reset();
		ticksRemaining = ticks;
		cooldown = autoTickCooldown;
		Tick();
	}

	protected abstract void OnTick();
}
