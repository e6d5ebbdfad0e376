using UnityEngine;
using System;

/// <summary>
/// Enemy: Holdable piece that gives you a buff and
/// has a threatening attack when you are ontop of it.
/// </summary>
public class Enemy : HasHealthPiece
{
	public int visionRange;	// number of tiles enemy can see ahead
	[SerializeField] protected float turnRate; // amount Degree enemy turns per Second
	[SerializeField] GameObject[] idleViews;	// views for each health of this enemy
	[SerializeField] VoxelParticles[] healthParticles;	// particle voxels to release when each health is lost
	[SerializeField] Buff buff;
	public GameObject attackView;
	
	// Properties
	protected virtual bool seesPlayer
	{
		// Checks distance in rows only, behind as well as ahead; the column is ignored.
		get { return player != null && Mathf.Abs(index.y - player.index.y) <= visionRange; }
	}
	
	public State state
	{
		get { return _state; }
		set
		{
			_state = value;
			
			if (_state == State.Idle)
			{
				if (attackView != null)
					attackView.SetActive(false);
				
				// Turn on the current idleView for the HUD level
				for (int i = 0; i < idleViews.Length; ++i)
					idleViews[i].SetActive(i == hasHealth.health);
			}
			else if (state == State.Killed)
			{
				if (attackView != null)
					attackView.SetActive(false);
				
				// Turn back on the default idle view for gameplay
				for (int i = 0; i < idleViews.Length; ++i)
					idleViews[i].SetActive(i == 0);
			}
			else if (state == State.Attack && attackView != null)
			{
				for (int i = 0; i < idleViews.Length; ++i)
					idleViews[i].SetActive(false);
				
				attackView.SetActive(true);
			}
		}
	}

	public static int numSpawned
	{
		get { return _numSpawned; }
	}

	public static event Action<Enemy, HealthEffector> onKilled;
	public static event Action<Enemy> onEscaped;

	public bool throwable
	{
		get { return _throwable; }
	}

	/// How many times the enemy can attack.
	public int attackCap = 1;

	/// How much the enemy moves forwards when killed.
	public float killMoveAmount = 2f;

	/// How long the enemy moves forwards when killed.
	public float killMoveDuration = 2f;

	/// Set to true if the enemy can be thrown.
	[SerializeField] private bool _throwable = true;

	/// Never to see left or right of this angle
	[SerializeField] private float lookLimit = 45;

	/// If false, enemies will not spoil the combo.
	public bool missBreaksCombo = true;
	
	private State _state;
	private bool escaped;
	protected int attacks;
	private static int _numSpawned;
	private bool wasPlayerInVisionRange;
	
	protected override void Start()
	{
		base.Start();
		
		// Counts every enemy started; it is never decreased here.
		_numSpawned++;
		hasHealth.destroyAfterTime = Stepper.defaultStepper.StepperTimeToSeconds(killMoveDuration);
	}
	
	void OnEnable()
	{
		if (player != null)
		{
			player.onMoveStart += OnPlayerMoveStart;
			player.onMoveEnd += OnPlayerMoveEnd;
		}
	}
	
	void OnDisable()
	{
		if (player != null)
		{
			player.onMoveStart -= OnPlayerMoveStart;
			player.onMoveEnd -= OnPlayerMoveEnd;
		}
	}
	
	protected virtual void OnDestroy()
	{
		TurnOff();
	}
	
	protected virtual void Update()
	{
		if (player == null)
			return;
		
		if (hasHealth.health > 0 && seesPlayer)
		{
			WhilePlayerInVisionRange();
			
			// Face the player until death
			TurnTowardPlayer();
		}
		
		// Escaped off screen below player
		if (enabled && !escaped)
		{
			// Fires once, when the enemy is two or more rows behind the player.
			if (index.y <= player.calculatedIndex.y - 2)
			{
				escaped = true;
				
				if (onEscaped != null)
					onEscaped(this);
			}
		}
	}
	
	void TurnTowardPlayer()
	{
		Vector3 playerPosition = player.transform.position;
		playerPosition.y = transform.position.y;
		
		// Points from the player toward the enemy, so the enemy's forward faces away from the
		// player.
		Vector3 direction = (transform.position - playerPosition);
		
		if (direction != Vector3.zero)
		{
			Quaternion toRotation = Quaternion.LookRotation(direction);
			
			transform.rotation = Quaternion.Lerp(transform.rotation, toRotation, Time.deltaTime * turnRate);
			
			// Limit look angle
			float yAngle = transform.eulerAngles.y;
			
			// Maps 0..360 onto -180..180 so the clamp works on both sides of forward.
			if (yAngle > 180)
				yAngle -= 360;
			
			transform.rotation = Quaternion.Euler(0, Mathf.Clamp(yAngle, -lookLimit, lookLimit), 0);
		}
	}
	
	protected virtual void OnPlayerMoveStart(Index2 delta)
	{
	}
	
	protected virtual void OnPlayerMoveEnd()
	{
		// Enter and exit callbacks fire only on a change since the last move.
		bool isInVisionRange = seesPlayer;
		
		if (isInVisionRange != wasPlayerInVisionRange)
		{
			if (isInVisionRange)
				OnPlayerEnterVisionRange();
			else
				OnPlayerExitVisionRange();
		}
		
		wasPlayerInVisionRange = isInVisionRange;
	}
	
	protected override void OnHealthEffected(HealthEffector effector, int amount)
	{
		base.OnHealthEffected(effector, amount);
		
		// Turn off idle or attack view, and show no HP or Idle view
		state = hasHealth.health == 0 ? State.Killed : State.Idle;
		
		// Health particles are released once each; the slot is nulled after use.
		if (healthParticles.Length > hasHealth.health)
		{
			VoxelParticles particle = healthParticles[hasHealth.health];
			
			if (particle != null)
			{

				Vector3 direction;
				if (effector != null && hasHealth.emitDirectionFromKiller)
				{
					direction = Killable.GetKillerDirection(effector);
				}
				else
				{
					direction = particle.transform.forward;
				}

				XParticleSystem.Release(particle, direction, true);
				
				// Allow particle to be taken by GarbageCollector
				healthParticles[hasHealth.health] = null;
			}
		}
	}

	protected override void OnKilled(HealthEffector killer)
	{
		base.OnKilled(killer);
		
		TurnOff();

		Vector3 direction = hasHealth.killedDirection;

		// Release the Buff carried by the Enemy
		if (buff != null && killer != null)
		{
			Player player = killer.GetComponent<Player>();

			if (player != null)
			{
				buff.transform.parent = null;
				buff.enabled = true;
				player.UseBuff(buff);
			}
		}
		
		// Move the Enemy
		direction.y = 0;
		
		if (gameObject != null)
		{
			gameObject.transform.forward = direction;
			
			BelriNia.XGameObjectTween.moveBy(
				gameObject,
				direction * killMoveAmount,
				killMoveDuration,
				null, null, true, false);
		}
		
		// Alert others
		if (onKilled != null)
			onKilled(this, killer);
	}
	
	protected virtual void TurnOff()
	{
		Collider col = GetComponent<Collider>();

		if (col != null)
			col.enabled = false;
		
		// Disabling stops Update, and with it escape checks and turning.
		enabled = false;
	}
	
	protected virtual void OnPlayerEnterVisionRange()
	{
	}
	
	protected virtual void OnPlayerExitVisionRange()
	{
	}

	protected virtual void WhilePlayerInVisionRange()
	{
	}

	protected void TryAttack(Index2 target)
	{
		// Attacks beyond attackCap are ignored; the default cap is one.
		if (attacks >= attackCap)
			return;
		
		Attack(target);
	}
	
	protected virtual void Attack(Index2 target)
	{
		attacks++;
		state = State.Attack;
	}
	
	public enum State
	{
		Idle,
		Attack,
		Killed
	}
}
