/*
 * Enemy that, while it sees the player, keeps one delayed attack pending: the first fires after a
 * random 1 to 3 seconds, later ones after attackCooldown, and Enemy.TryAttack caps the count.
 * Attack plays the Animation and stores the distance from castPosition to the player, which Cast
 * hands to the spell it spawns there. Once the player's row passes the caster's, the animation
 * snaps to its end and nothing new is scheduled.
 */
using UnityEngine;

public class CasterEnemy : Enemy
{
	[SerializeField] private float attackCooldown;
	[SerializeField] private HexerLightning spellPrefab;
	[SerializeField] private Transform castPosition;

	private Animation animation;
	private float initialTurnRate;
	private BelriNia.Delay attackDelay;
	private bool canTurn { get; set; }
	private float attackDistance;
	
	protected override void Awake()
	{
		base.Awake();

		animation = GetComponent<Animation>();
		// Kept so turnRate can be restored after PauseTurning has zeroed it.
		initialTurnRate = turnRate;
		canTurn = true; // Allow turning for first cast
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		if (attackDelay != null)
			attackDelay.Stop(false);
	}
	
	protected override void Update()
	{
		base.Update();

		turnRate = canTurn ? initialTurnRate : 0;

		// With no player the row compared is int.MaxValue, so this branch is taken.
		if ((player != null ? player.calculatedIndex : new Index2(int.MaxValue, int.MaxValue)).y > index.y)
		{
			// Catch up if the player moved faster than the caster did
			XAnimation.SetNormalizedTime(animation, 1);
			return;
		}
		
		// Start cast cooldown timer
		if (seesPlayer)
		{
			if (attackDelay == null || !attackDelay.isRunning)
			{
				attackDelay = new BelriNia.Delay(attacks == 0 ? Random.Range(1f, 3f) : attackCooldown, () =>
				{
					if (player != null)
						TryAttack(player.index);
				}, true);
			}
		}
	}
	
	protected override void TurnOff()
	{
		base.TurnOff();

		if (attackDelay != null && attackDelay.isRunning)
			attackDelay.Stop(false);
		
		animation.Stop();
	}
	
	protected override void Attack(Index2 target)
	{
		base.Attack(target);

		animation.Play();

		// Make spell stop when it reaches the hero.
		attackDistance = Vector3.Distance(castPosition.position, player.transform.position);
	}
	
	void Cast()
	{
		if (player == null || player.calculatedIndex.y > index.y)
			return;

		HexerLightning spell = Instantiate(spellPrefab);
		spell.transform.position = castPosition.position;
		spell.transform.rotation = castPosition.rotation;
		spell.Cast(attackDistance);
	}
	
	void PauseTurning()
	{
		canTurn = false;
	}
	
	void UnpauseTurning()
	{
		canTurn = true;
	}
}
