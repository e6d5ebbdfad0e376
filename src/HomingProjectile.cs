/*
 * Steers a projectile toward a target each frame, raising its forward speed and turn rate,
 * aligning its trail particles with its heading and increasing its shake as it closes in. It
 * listens to the HealthEffector on the same object. When that effector hits or kills the target,
 * OnComplete runs once: it plays the effector's sound, releases the trail and hit particles, and
 * destroys the object. Subscribers to onDestroy are told when the object goes away.
 */
using UnityEngine;
using System;

public class HomingProjectile: MonoBehaviour
{
    public event Action<HomingProjectile> onDestroy;
    public Transform target;

    public float startSpeed = 1.0f;
    public float maxSpeed = 2.0f;
    public float acceleration = 0.1f;

    public float startRotationSpeed = 1.0f;
    public float rotationAcceleration = 0.1f;
    public float rotationSmoothing = 1.0f;

    public ParticleSystem trail;
    public ParticleSystem hitParticles;
    public string fireSoundEffect;

    public Shaker shaker;

    [SerializeField]
    AnimationCurve shakeByDistanceCurve;

    public float startShakeRandomness {
        get {
            return shakeByDistanceCurve.Evaluate(0.0f);
        }
    }

    public Unbreakable.UnbreakableInteraction unbreakableInteraction;

    float speed;
    float rotationSpeed;

    Transform view;

    HealthEffector healthEffector;

    bool complete;

    void Awake()
    {
        speed = startSpeed;
        rotationSpeed = startRotationSpeed;

        // A child named "view" is expected, because Update writes its forward direction whenever a
        // target is set.
        view = transform.Find("view");

        healthEffector = GetComponent<HealthEffector>();
        healthEffector.onEffect += OnEffect;
        healthEffector.onKill += OnKill;
        // The random pitch (0.5 to 1.5) and Perlin offset vary the sound and shake between
        // projectiles.
        GetComponent<AudioSource>().pitch = UnityEngine.Random.Range(0.5f, 1.5f);
        shaker.perlinOffset = UnityEngine.Random.Range(-1000.0f, 1000.0f);

        SoundEffects.instance.PlaySound(fireSoundEffect, transform.position);
    }

    void OnDestroy()
    {
        healthEffector.onEffect -= OnEffect;

        if(onDestroy != null) {
            onDestroy(this);
        }
    }

    public void ReleaseAndDestroy()
    {
		if (healthEffector != null && !string.IsNullOrEmpty(healthEffector.soundEffect)) {
			SoundEffects.instance.PlaySound(healthEffector.soundEffect, transform.position);
		}

        if (trail != null) {
            XParticleSystem.Release(trail);
        }

        if (hitParticles != null) {
            XParticleSystem.Release(hitParticles);
        }

        Destroy(gameObject);
    }

    public void Stick()
    {
        enabled = false;
    }

    void OnEffect(HasHealth hasHealth)
    {
        if(hasHealth.transform == target) {
            OnComplete();
        }
    }

    void OnKill(Killable killable)
    {
        if(killable.transform == target) {
            OnComplete();
        }
    }

    public void OnComplete()
    {
        // The flag lets completion run once, even if both onEffect and onKill report the same
        // target.
        if (complete) {
            return;
        }

        complete = true;

        ReleaseAndDestroy();
    }

    void Update()
    {
        if(target != null) {
            // Turn rate grows with speed. For example, rotationAcceleration 0.1, speed 2 and a
            // 1/60 s frame add about 0.0033.
            rotationSpeed += rotationAcceleration * speed * Time.deltaTime;

            Vector3 direction = target.position - transform.position;
            Vector3 rotation = Vector3.RotateTowards(transform.forward, direction, rotationSpeed, 0.0f);
            // The view snaps to the full turn step while the root only lerps toward it, so the
            // visible model leads the travel direction.
            view.forward = rotation;
            transform.forward = Vector3.Lerp(transform.forward, rotation, Time.deltaTime * rotationSmoothing * speed);
            
            // Particle start rotations are in radians, so the Euler angles are converted first.
            var euler = transform.eulerAngles * Mathf.Deg2Rad;
            var trailMain = trail.main;
            trailMain.startRotationX = euler.x;
            trailMain.startRotationY = euler.y;
            trailMain.startRotationZ = euler.z;

            float distance = Vector3.Distance(target.transform.position, transform.position);
            // InverseLerp(10, 0, d) maps 10 or more units to 0 and contact to 1. For example, 2.5
            // units reads the curve at 0.75.
            shaker.randomMotion = shakeByDistanceCurve.Evaluate(Mathf.InverseLerp(10.0f, 0.0f, distance));
        }

        // Speed keeps rising with or without a target, capped at maxSpeed, and motion is always
        // along local forward.
        speed = Mathf.Min(speed + acceleration * Time.deltaTime, maxSpeed);

        transform.Translate(0.0f, 0.0f, speed * Time.deltaTime, Space.Self);
    }
}
