/*
 * Fires homing missiles on each tick, up to missileCap at once. Each missile spawns above the
 * player and is aimed at a cell of a listed type that no other missile has claimed, found by a
 * physics overlap at the cell center. When no target is found, the missile drifts toward a point
 * above the player instead. When ticking ends, OnComplete only sets doneFiring, and Update keeps
 * retargeting idle missiles until none remain or the player is gone. Cleanup then completes any
 * missiles still alive and runs the base completion.
 */
using System.Collections.Generic;
using UnityEngine;

public class HomingMissilesItem : TickDownItem {

	[SerializeField]
	private int missileCap = 6;

	public float idleFollowSpeed = 1f;

	public HomingProjectile prefab;

	public Cell.Type[] cellTypes;
	private HashSet<Cell.Type> _cellTypes;

	private HashSet<Index2> usedTargets;
	private List<HomingProjectile> missiles;
	private bool doneFiring;

	[SerializeField]
	private AnimationCurve shakeByDistanceCurve;

	protected override void Awake() {
		base.Awake();

		_cellTypes = new HashSet<Cell.Type>(cellTypes);
		usedTargets = new HashSet<Index2>();
		missiles = new List<HomingProjectile>();
	}

	public override void Use(Player player) {
		// Each use starts with no claimed cells and no tracked missiles.
		usedTargets.Clear();
		missiles.Clear();
		base.Use(player);
	}

	public override void Reset() {
		doneFiring = false;
		base.Reset();
	}

	protected override void Update() {
		if (player == null) {
			Cleanup();
		} else if (!doneFiring) {
			base.Update();
		} else {
			int staleCount = 0;

			for (int i = 0; i < missiles.Count; i++) {
				if (missiles[i] == null) {
					staleCount++;
				} else if (missiles[i].target == null) {
					AssignNewTarget(missiles[i]);
				}
			}

			// This also holds when the list is empty, so the item cleans up as soon as every
			// missile has removed itself.
			if (staleCount == missiles.Count) {
				Cleanup();
			}
		}
	}

	/// <summary>
	/// Defers the base completion: the item stays alive after the last tick, and Cleanup runs
	/// base.OnComplete later.
	/// </summary>
	protected override void OnComplete() {
		doneFiring = true;
	}

	void Cleanup() {
		for (int i = 0; i < missiles.Count; i++) {
			if (missiles[i] != null) missiles[i].OnComplete();
		}

		base.OnComplete();
	}

	protected override void OnTick() {
		// The cap counts only live missiles, because destroyed ones leave the list through
		// OnMissileDestroy.
		if (missiles.Count >= missileCap) return;

		HomingProjectile missile = Instantiate(prefab);
		missile.transform.position = player.transform.position + Vector3.up;
		missile.transform.forward = new Vector3(Random.Range(-2f, 2f), 1f, 0f);
		missiles.Add(missile);

		missile.onDestroy += OnMissileDestroy;

		AssignNewTarget(missile);
	}

	void AssignNewTarget(HomingProjectile toMissile) {
		// usedTargets keeps two missiles off the same cell; a cell is claimed only when a collider
		// is found there.
		Index2 nextCell = board.FindNextCellType(_cellTypes, player.index.y - 1, usedTargets);

		Collider[] targets = Physics.OverlapSphere(board.GetCellPosition(nextCell), 0.5f);

		if (targets.Length > 0) {
			usedTargets.Add(nextCell);
			toMissile.target = targets[0].transform;
			toMissile.enabled = true;
		} else if (player != null) {
			toMissile.transform.position = Vector3.Lerp(
				toMissile.transform.position,
				player.transform.position + new Vector3(0f, 1.75f, 0f),
				Time.deltaTime * idleFollowSpeed
			);
			toMissile.transform.forward = Vector3.forward;
			toMissile.shaker.randomMotion = toMissile.startShakeRandomness;
			toMissile.enabled = false;
		}
	}

	void OnMissileDestroy(HomingProjectile missile) {
		missiles.Remove(missile);
	}

}
