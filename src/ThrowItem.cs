/*
 * An item that appears at the player's position plus throwStart and launches its Projectile from
 * there. SetTarget aims it by setting the projectile's distance from that launch point to a board
 * cell, extended by half a unit past the cell. Distance is measured from the current position, so
 * the object should already be at the player's position when it is aimed.
 */
using UnityEngine;

[RequireComponent(typeof(Projectile))]
public class ThrowItem : PlayerMoveItem {
	public Vector3 throwStart;

	public Projectile projectile { get; private set; }
	public Vector3 distance { get { return projectile.distance; } }

	protected override void Awake() {
		base.Awake();
		projectile = GetComponent<Projectile>();
	}

	public override void Use(Player player) {
		base.Use(player);
		gameObject.SetActive(true);
		transform.position = player.transform.position + throwStart;
		projectile.Fire(player.gameObject, board);
	}

	public void SetTarget(Index2 target) {
		var targetPosition = board.GetCellPosition(target);
		projectile.distance = targetPosition - (projectile.transform.position + throwStart);
		// For example, a distance of (0,0,4) becomes (0,0,4.5).
		projectile.distance += projectile.distance.normalized * 0.5f;
	}
}
