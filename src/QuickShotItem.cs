/*
 * Shoots an arrow at the next cell of a target type on each tick. Ticks come from the base timer
 * and from every start of a player move until completion. Each shot claims its cell, and also the
 * player's destination, in targettedCells so later shots pick other cells.
 */
using System.Collections.Generic;
using UnityEngine;

public class QuickShotItem : TickDownItem {

	[SerializeField]
	private Projectile projectilePrefab;

	[SerializeField]
	private float projectileSpeed = 1f;

	[SerializeField]
	private List<Cell.Type> throwTargetTypes;

	private HashSet<Index2> targettedCells;

	public override void Use(Player player) {
		targettedCells = new HashSet<Index2>();
		base.Use(player);
		player.onMoveStart += OnMoveStart;
	}

	const string shootSound = "arrow shoot";
	protected override void OnTick() {
		Singleton<SoundEffects>.instance.PlaySound(shootSound, transform.position, null, true);
		player.GetComponentInChildren<PlayerView>().SetState(PlayerView.State.Special);

		// The player's destination is claimed so no arrow is aimed at it.
		targettedCells.Add(player.index + player.currentMoveDelta);

		Index2 nextCell = board.FindNextCellType(throwTargetTypes, player.index.y - 1, targettedCells);
		targettedCells.Add(nextCell);

		Vector3 target = board.GetCellPosition(nextCell);
		player.transform.forward = target - player.transform.position;

		Projectile projectile = Instantiate(projectilePrefab, transform.position, Quaternion.identity);

		projectile.distance = target - projectile.transform.position;
		// Aims 0.6 units past the cell along the shot. Duration is the square root of distance
		// over speed, e.g. distance 4 at speed 1 takes 2 seconds; under 6 units the near clip is
		// used.
		projectile.distance += projectile.distance.normalized * 0.6f;
		projectile.duration = Mathf.Pow(projectile.distance.magnitude / projectileSpeed, 0.5f);
		projectile.animationClip = projectile.distance.magnitude < 6f ? "arrow_shot" : "arrow_shot_far";

		Item arrowItem = projectile.GetComponent<Item>();
		if (arrowItem != null) {
			player.UseItem(arrowItem, false);
		}
		projectile.Fire(player.gameObject, board, null);
	}

	void OnMoveStart(Index2 delta) {
		Tick();
	}

	protected override void OnComplete() {
		player.onMoveStart -= OnMoveStart;
		base.OnComplete();
	}

	void OnDestroy() {
		// Also unhooks here, covering destruction without OnComplete.
		if (player != null) {
			player.onMoveStart -= OnMoveStart;
		}
	}

}
