/*
 * For its duration, turns throwable enemies the player touches into projectiles thrown at cells
 * ahead, instead of letting them hurt or move the player. Use hooks two veto callbacks, on the
 * player's move effectors and health effects, that refuse anything a throwable enemy causes.
 * OnComplete unhooks them. OnTriggerEnter converts the enemy. It detaches and re-layers it, gives
 * it a kinematic body and a -1 health effector, and overrides its board cell. It then fires it at
 * a target two rows ahead that this use hasn't yet picked, killing it when the flight ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ThrowEnemiesItem : DurationItem {
	public float projectileSpeed = 1f;
	public List<Cell.Type> throwTargetTypes;

	protected HealthEffector playerHealthEffector;
	private HashSet<Index2> targettedCells;

	public override void Use(Player player) {
		base.Use(player);
		playerHealthEffector = player.GetComponent<HealthEffector>();
		player.beforeMoveEffector += BeforeMoveEffector;
		playerHealthEffector.beforeEffect += BeforeHealthEffect;
		// A fresh set per use, so targets never repeat within one use.
		targettedCells = new HashSet<Index2>();
	}

	#region Project Enemies

	private bool BeforeMoveEffector(MoveEffectorPiece moveEffector) {
		return !WillBeThrown(moveEffector.GetComponent<Collider>());
	}

	private bool BeforeHealthEffect(Collider collider) {
		return !WillBeThrown(collider);
	}

	private bool WillBeThrown(Collider collider) {
		var enemy = collider.GetComponent<Enemy>();
		return enemy != null && enemy.throwable;
	}

	/// <summary>
	/// Unity runs an IEnumerator-returning OnTriggerEnter as a coroutine, which allows the wait at
	/// the end.
	/// </summary>
	public IEnumerator OnTriggerEnter(Collider collider) {
		if (player == null)
			yield break;

		// Enemies already carrying a Projectile, such as ones this item threw, are not caught
		// again.
		if (!WillBeThrown(collider) || collider.GetComponent<Projectile>() != null)
			yield break;

		var enemy = collider.GetComponent<Enemy>();

		SoundEffects.instance.PlaySound("hit", transform.position);

		player.lifebar.OnKill(enemy, playerHealthEffector);

		collider.transform.parent = null;
		collider.gameObject.layer = Layers.TARGET_PROJECTILE;
		// The collider stays off until after the next FixedUpdate, so the physics step following
		// the re-layering and new body runs without it.
		collider.enabled = false;

		var body = collider.gameObject.AddComponent<Rigidbody>();
		// Kinematic, so physics forces don't move the enemy, only the projectile.
		body.isKinematic = true;
		body.useGravity = false;

		enemy.enabled = false;
		enemy.hasHealth.health = 1;
		enemy.state = Enemy.State.Killed;

		var healthEffector = collider.GetComponent<HealthEffector>();
		if (healthEffector == null)
			healthEffector = collider.gameObject.AddComponent<HealthEffector>();
		// On impact the thrown enemy takes one point of health from what it hits.
		healthEffector.healthEffect = -1;
		healthEffector.soundEffect = "hit";

		Index2 colliderCell = board.GetPositionCell(collider.transform.position);
		board.AddOverride(colliderCell);

		// Searching starts two rows above the enemy's own cell.
		var targetCell = board.FindNextCellType(throwTargetTypes, colliderCell.y + 2, targettedCells);
		targettedCells.Add(targetCell);
		var targetPosition = board.GetCellPosition(targetCell);

		player.SetMoveRotation(targetCell - colliderCell);

		var projectile = healthEffector.gameObject.AddComponent<Projectile>();
		projectile.collideInTransit = false;
		projectile.destroyOnComplete = true;
		projectile.distance = targetPosition - projectile.transform.position;
		// Throws shorter than 12 units use the near animation clip.
		projectile.animationClip = projectile.distance.magnitude < 12 ? "enemy_thrown" : "enemy_thrown_far";
		// Duration is (distance/speed)^0.75. Distance 16 at speed 1 gives 8.
		projectile.duration = Mathf.Pow(projectile.distance.magnitude / projectileSpeed, 0.75f);
		projectile.Fire(gameObject, board, () => {
			enemy.hasHealth.Kill();
		});
		projectile.layerOnFire = Layers.PLAYER;

		player.OnProxyAttack();

		yield return new WaitForFixedUpdate();

		collider.enabled = true;
	}

	protected override void OnComplete() {
		base.OnComplete();
		// Both are checked because the player or its effector may already be gone.
		if (player != null)
			player.beforeMoveEffector -= BeforeMoveEffector;
		if (playerHealthEffector != null)
			playerHealthEffector.beforeEffect -= BeforeHealthEffect;
	}

	#endregion
}
