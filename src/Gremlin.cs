/*
 * Moves a spawned piece in a straight line along the distance vector in flip-sized steps and
 * destroys it once it has covered that vector's length. Awake plays a sound and starts a looping
 * delay with a random interval that repeats it. OnDestroy stops that loop, plays an impact sound
 * and releases and plays the hit particles.
 */
using UnityEngine;

public class Gremlin : Piece {

	public Vector3 distance;

	public float flipDuration = 1f;

	public ParticleSystem hitParticles;

	public float soundCooldownMin = 1f;

	public float soundCooldownMax = 2f;

	[SerializeField]
	private Animator animator;
	[SerializeField]
	private float distancePerFlip = 3f;

	private Vector3 distanceTravelled = Vector3.zero;
	private BelriNia.Delay soundDelay;
	private HealthEffector healthEffector;

	void Awake() {
		Singleton<SoundEffects>.instance.PlaySound("gremlin", transform.position, null, true);

		soundDelay = new BelriNia.Delay(soundCooldownMin, soundCooldownMax, () => {
			Singleton<SoundEffects>.instance.PlaySound("gremlin", transform.position, null, true);
		}, BelriNia.LoopType.Loop);
	}

	void Update() {
		// Squared lengths are compared, so no square root is taken; distanceTravelled grows only
		// along local forward, but only its length matters here.
		if (distanceTravelled.sqrMagnitude >= distance.sqrMagnitude) {
			OnComplete();
		}

		float flapsPerSecond = 1f / flipDuration;
		// The animator runs at half the flip rate, e.g. a flipDuration of 0.5 gives 2 flips a
		// second and an animator speed of 1.
		animator.speed = flapsPerSecond / 2f;

		Vector3 direction = distance.normalized;
		transform.forward = direction;

		// Each flip covers distancePerFlip, so a flipDuration of 0.5 with 3 per flip moves 6 units
		// a second, scaled by frame time.
		Vector3 translateDist = distancePerFlip * (Vector3.forward * flapsPerSecond) * Time.deltaTime;
		transform.Translate(translateDist, Space.Self);
		distanceTravelled += translateDist;
	}

	void OnComplete() {
		Destroy(gameObject);
	}

	void OnDestroy() {
		Singleton<SoundEffects>.instance.PlaySound("fire missile fire", transform.position, null, true);
		soundDelay.Stop(false);

		XParticleSystem.Release(hitParticles, false);
		hitParticles.Play();

		OnComplete();
	}

}
