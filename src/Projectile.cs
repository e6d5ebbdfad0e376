/*
 * Moves a GameObject in a straight line by distance over duration, optionally playing an animation
 * clip stretched over the flight. Fire arms the flight and Update launches it on the next frame.
 * The flight ends through Finish on arrival, or when its HealthEffector reports an effect or kill
 * while collideInTransit is set. Finish runs the one-shot onComplete, then either destroys the
 * object after releasing its particle systems or raises onCompleteNotDestroyed. Stick halts it in
 * place without finishing.
 */
using UnityEngine;
using System;

public class Projectile : MonoBehaviour
{
    public event Action onCompleteNotDestroyed;

    public Vector3 distance;
    public float duration = 1.0f;
    public string animationClip;

    public bool collideInTransit = true;
    public bool destroyOnComplete;
    public int layerOnFire = -1;

    public ParticleSystem trail;
    public ParticleSystem hitParticles;

    public Unbreakable.UnbreakableInteraction unbreakableInteraction;

    public GameObject source { get; private set; }

    HealthEffector healthEffector;
    AnimationState arc;
    /// <summary>
    /// Taken and cleared in Finish, so it runs at most once per Fire.
    /// </summary>
    Action onComplete;
    Vector3 start;
    float time;
    bool inTransit;
    bool launched;

    void Awake()
    {
        healthEffector = GetComponent<HealthEffector>();
        if (healthEffector != null) {
            healthEffector.onEffectOrKill += OnEffectOrKill;
        }
    }

    void OnDestroy()
    {
        if (healthEffector != null) {
            healthEffector.onEffectOrKill -= OnEffectOrKill;
        }
    }

    public void Fire(GameObject source, GameBoard board, Action onComplete = null)
    {
        this.source = source;
        this.onComplete = onComplete;
        time = 0;
        inTransit = true;
        launched = false;
        // Re-enables Update, which Stick switches off, so a stuck projectile can be fired again.
        enabled = true;

        // The arc is the clip's, stretched over the flight; a clip already playing is not rewound.
        Animation animation = GetComponent<Animation>();
        string clip = animationClip;
        if (string.IsNullOrEmpty(clip) && animation != null && animation.clip != null) {
            clip = animation.clip.name;
        }
        arc = animation == null || string.IsNullOrEmpty(clip) ? null : animation[clip];
        if (arc != null) {
            // A 2 s clip over a 0.5 s flight plays at speed 4; a zero or negative duration keeps
            // normal speed.
            arc.speed = duration > 0 ? arc.length / duration : 1;
            animation.Play(clip);
        }
    }

    public void SetDurationByDistance(Func<float, float> durationForDistance)
    {
        duration = durationForDistance(distance.magnitude);
    }

    // The flight begins on the first frame after Fire, so the position and layer set up after the
    // call still count.
    void Update()
    {
        if (!inTransit) {
            return;
        }

        if (!launched) {
            launched = true;
            start = transform.position;
            if (layerOnFire >= 0) {
                gameObject.layer = layerOnFire;
            }
            // Faces only along the horizontal part of the travel; a purely vertical distance
            // leaves the rotation unchanged.
            Vector3 heading = new Vector3(distance.x, 0, distance.z);
            if (heading != Vector3.zero) {
                transform.forward = heading;
            }
        }

        time += Time.deltaTime;
        // Clamping makes the last frame land exactly on start plus distance; with a duration of 0
        // the flight ends on its first frame.
        float progress = duration > 0 ? Mathf.Clamp01(time / duration) : 1;
        transform.position = start + distance * progress;

        if (progress >= 1) {
            Finish();
        }
    }

    void OnEffectOrKill(HasHealth hasHealth)
    {
        if (inTransit && collideInTransit) {
            Finish();
        }
    }

    public void Finish()
    {
        if (!inTransit) {
            return;
        }

        inTransit = false;

        // Cleared before the call so the callback runs at most once, and inTransit is already
        // false if it leads back into Finish.
        Action callback = onComplete;
        onComplete = null;
        if (callback != null) {
            callback();
        }

        // Exactly one of the two happens: destruction, or the onCompleteNotDestroyed event.
        if (destroyOnComplete) {
            ReleaseAndDestroy();
        }
        else if (onCompleteNotDestroyed != null) {
            onCompleteNotDestroyed();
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
        inTransit = false;
        enabled = false;

        if (arc != null) {
            // A speed of 0 holds the clip's pose where it was when the projectile stuck.
            arc.speed = 0;
        }
    }
}
