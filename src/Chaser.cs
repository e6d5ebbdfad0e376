/*
 * Moves an object forward each frame, steering toward target, or wandering in random directions
 * once a target is lost. If enabled, it also wanders when its HealthEffector reports an effect.
 * Start hooks a death particle burst onto Lifetime and subscribes to health effects; OnDestroy
 * undoes both. Wandering is only switched off on destroy.
 */
using UnityEngine;

public class Chaser : MonoBehaviour
{
    public Transform target { get; set; }
    [SerializeField] private float speed;
    [SerializeField] private float turnSpeed;
	[SerializeField] private bool ignoreY = true;
	[SerializeField] private VoxelParticles deathParticles;
    [SerializeField] private string startSound;
    [SerializeField] private bool wanderOnHealthEffect;
    [SerializeField] private float wanderSpeed;
    [SerializeField] private float wanderTurnSpeed;

    private bool hadTarget;
    private BelriNia.Delay wanderDelay;
    private Vector3 randomDirection;
    private Toggler wanderToggle;
    private Lifetime lifetime;
    private HealthEffector healthEffector;

	private void Start()
	{
        Singleton<SoundEffects>.instance.PlaySound( startSound, transform.position );
        lifetime = GetComponent<Lifetime>();
        lifetime.beforeDeath += () => {
            if( deathParticles != null ) {
                XParticleSystem.Release( deathParticles, transform.forward );
            }
        };

        healthEffector = GetComponent<HealthEffector>();
        healthEffector.onEffect += OnHealthEffect;

        wanderToggle = new Toggler( ( bool toggled ) => {
            if( toggled ) {
                // Wandering disables the Lifetime component; a looping delay then keeps re-picking
                // the direction.
                if( lifetime != null ) lifetime.enabled = false;
                UpdateRandomDirection();
                wanderDelay = new BelriNia.Delay( 1, 4, UpdateRandomDirection, BelriNia.LoopType.Loop, -1 );
            } else {
                wanderDelay.Stop( true );
            }
        }, false );
    }

    private void OnHealthEffect( HasHealth hasHealth )
    {
        if( wanderOnHealthEffect ) {
            wanderToggle.SetToggled( true );
        }
    }

    private void UpdateRandomDirection()
    {
        // A random yaw within 90 degrees either side of the current facing.
        randomDirection = Quaternion.Euler( 0, Random.Range( -90f, 90f ), 0 ) * transform.forward;
    }

    protected virtual void Update()
	{
	    // hadTarget latches, so a target becoming null after being set starts wandering; wandering
	    // takes priority over any later target.
	    if( target != null ) {
	        hadTarget = true;
	    } else if( hadTarget ) {
            wanderToggle.SetToggled( true );
	    }

        Vector3 newForward = transform.forward;
        float newSpeed = speed;
        if( wanderToggle.toggled ) {
            newSpeed = wanderSpeed;
            newForward = Vector3.Lerp( transform.forward, randomDirection, Time.deltaTime * wanderTurnSpeed );
        } else if( target != null ) {
			var toTarget = target.position - transform.position;
			if( ignoreY ) { toTarget.y = 0; }
		    var nextForward = Vector3.Normalize( toTarget );
            // Turns part of the way each frame; with turnSpeed 2 at 60 fps, t is about 0.033.
            newForward = Vector3.Lerp( transform.forward, nextForward, Time.deltaTime * turnSpeed );
		}
		transform.forward = newForward;
		// Translate is in local space, so this moves along the object's facing.
		transform.Translate( Vector3.forward * newSpeed * Time.deltaTime );
    }

    private void OnDestroy()
    {
        if( healthEffector != null ) {
            healthEffector.onEffect -= OnHealthEffect;
        }
        if( wanderToggle != null ) {
            // Switches wandering off through the toggler when the object is destroyed.
            wanderToggle.SetToggled( false );
        }
    }
}
