/*
 * Over a fixed number of ticks, tweens the player to the next cell ahead whose type is in the
 * target set. After the final move it throws shurikens and lowers the player's health effect by
 * one. After player.duration it restores that effect and ends. TickDownItem drives OnTick. Its own
 * OnComplete is overridden empty, so reaching zero ticks doesn't end the item. Ending goes through
 * the private Complete, either when no target is found or from the final delay. Reset forces any
 * running move to its end and undoes a pending delay's health change.
 */
using System.Collections.Generic;
using UnityEngine;
using BelriNia;

/// <summary>
/// The player "teleports" to the next target cell on each tick, and throws shurikens at certain targets after the last move.
/// </summary>
public class TeleportAttackItem : TickDownItem {

	/// <summary>The cell types to move to.</summary>
	public Cell.Type[] cellTypes;
	/// <summary>
	/// Merged into the same search set as cellTypes in Awake.
	/// </summary>
	public Cell.Type[] cancelTypes;

	public ParticleSystem particles;

	[SerializeField] private int throwShurikensOnComplete;
	[SerializeField] private ThrowItem shurikenPrefab;
	[SerializeField] private List<Cell.Type> shurikenTargetTypes;

	private HashSet<Index2> shurikenTargettedCells;
	private PlayerView playerView;
	private HashSet<Cell.Type> _cellTypes;
	private List<int> xCache;
	private Tween move;

	protected override void Awake() {
		base.Awake();

		shurikenTargettedCells = new HashSet<Index2>();

		_cellTypes = new HashSet<Cell.Type>(cellTypes);
		for (int i = 0; i < cancelTypes.Length; i++)
			_cellTypes.Add(cancelTypes[i]);

		xCache = new List<int>(board.width);
		for (int x = -board.halfWidth; x <= board.halfWidth; x++)
			xCache.Add(x);
	}

	public override void Use(Player player) {
		base.Use(player);

		// cancel debuff if there is one (this is a quick fix)
		var stuckDebuff = player.HasBuff<StuckDebuff>();
		if (stuckDebuff != null)
			stuckDebuff.Complete();
	}

	protected override void OnTick() {
		// Once immunity is seen, DebuffEnemy stays in the set for later ticks. The HashSet ignores
		// repeats.
		if (player.HasBuff<PoisonImmunity>() != null)
			_cellTypes.Add(Cell.Type.DebuffEnemy);

		int playerY = player.index.y;
		var target = board.FindNextCellType(_cellTypes, playerY);
		// A ZERO result is taken as nothing found and ends the item at once.
		if (target == Index2.ZERO) {
			Complete();
			return;
		}

		SoundEffects.instance.PlaySound("whip", player.transform.position);
		player.SetMapState(false, true);
		// The move lasts 15% of the tick cooldown, so 0.15 s for a 1 s cooldown, converted to
		// stepper time.
		var stepperTime = Stepper.defaultStepper.SecondsToStepperTime(autoTickCooldown * 0.15f);
		player.transform.rotation = Quaternion.Euler(0, Random.Range(0f, 359f), 0);
		move = player.gameObject.moveTo(board.GetCellPosition(target), stepperTime, null, () => {
			player.SetMapState(true, true);
			player.OccupySpace();
			player.FireMoveEnd();
			particles.transform.position = player.transform.position;
			particles.Play();
			if (playerView == null)
				playerView = player.GetComponentInChildren<PlayerView>();
			// Tick decrements after OnTick, so when the tween finishes, 0 means this was the last
			// move.
			if (ticksRemaining == 0)
				OnLastMoveComplete();
			else
				playerView.SetState(PlayerView.State.Attacking, false);
		}, true);
	}

	public override void Reset() {
		if (move != null && move.isRunning)
			move.Finish();
		if (finalDelay != null && finalDelay.isRunning) {
			finalDelay.Stop(false);
			// The stopped delay no longer restores the health effect that the last move lowered.
			var healthEffector = player.GetComponent<HealthEffector>();
			if (healthEffector != null)
				healthEffector.healthEffect++;
		}
		base.Reset();
	}

	private void ThrowShurikens() {
		// Each finish picks its targets afresh; the player's own cell is excluded so no shuriken
		// targets it.
		shurikenTargettedCells.Clear();
		shurikenTargettedCells.Add(player.index);
		for (int i = 0; i < throwShurikensOnComplete; i++) {
			// Searching starts one row behind the player, and passing the growing set gives each
			// shuriken a different cell.
			var shurikenTarget = board.FindNextCellType(shurikenTargetTypes, player.index.y - 1, shurikenTargettedCells);
			shurikenTargettedCells.Add(shurikenTarget);

			var shuriken = Instantiate<ThrowItem>(shurikenPrefab, player.transform.position, Quaternion.identity);
			shuriken.moveAmount = Index2.ZERO;
			shuriken.projectile.collideInTransit = false;
			
			shuriken.SetTarget(shurikenTarget);
			shuriken.projectile.SetDurationByDistance((distance) => {
				// Flight time is the square root of distance/4. A distance of 16 gives 2.
				return Mathf.Pow(distance / 4, 0.5f);
			});

			player.UseItem(shuriken);
		}
	}

	private Delay finalDelay;
	private void OnLastMoveComplete() {
		// A delay left from an earlier finish is stopped before a new one replaces it.
		if (finalDelay != null)
			finalDelay.Stop(false);

		player.SetMapState(true, true);

		playerView.SetState(PlayerView.State.Standing, true);
		playerView.MarkForAttack();
		playerView.Flip(Index2.ZERO);
		ThrowShurikens();

		particles.Release();

		var healthEffector = player.GetComponent<HealthEffector>();
		// The exact earlier value is kept so the delay restores it rather than adding one back.
		int originalHealthEffect = 0;
		if (healthEffector != null) {
			originalHealthEffect = healthEffector.healthEffect;
			healthEffector.healthEffect--;
		}

		finalDelay = new Delay(player.duration, () => {
			if (healthEffector != null)
				healthEffector.healthEffect = originalHealthEffect;
			Complete();
		}, true);
	}

	/// <summary>
	/// Calls the base OnComplete directly, bypassing this class's empty override. The charge bar
	/// stays paused until the player's next move starts.
	/// </summary>
	private void Complete() {
		base.OnComplete();
		player.chargeBar.paused = true;
		System.Action<Index2> unpauseChargebar = null;
		// Declared as null first so the lambda can refer to itself and unsubscribe after one run.
		unpauseChargebar = new System.Action<Index2>((Index2 delta) => {
			player.chargeBar.paused = false;
			player.onMoveStart -= unpauseChargebar;
		});
		player.onMoveStart += unpauseChargebar;
	}

	/// <summary>
	/// Empty so the tick counter reaching zero doesn't end the item.
	/// </summary>
	protected override void OnComplete() {
	}
}
