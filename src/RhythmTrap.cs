/*
 * A trap driven by a beat pattern. When on, it plays a sound, moves its collider onto the enemy
 * layer, and shows the on view and animation. When off, it reverses these steps on the default
 * layer. The views and the animator are optional.
 */
using UnityEngine;

public class RhythmTrap : RhythmToggle
{
    public GameObject onView;
    public GameObject offView;
    public string onSound;
    public string offSound;

    [SerializeField] private GameObject collider;
    [SerializeField] private Animator animator;
    [SerializeField] private string animatorOnBool;
    
    protected override void Awake()
    {
        base.Awake();
        // The trap is forced off on Awake so it starts on the default layer; this also plays
        // offSound once.
        TurnOff();
    }

    protected override void TurnOn()
    {
        Singleton<SoundEffects>.instance.PlaySound(onSound, transform.position);
        // Only the layer change affects the collider; the other steps are sound and visuals.
        collider.layer = Layers.ENEMY;
        if (onView != null)
        {
            onView.SetActive(true);
        }
        if (offView != null)
        {
            offView.SetActive(false);
        }
        if (animator != null)
        {
            animator.SetBool(animatorOnBool, true);
        }
    }

    protected override void TurnOff()
    {
        Singleton<SoundEffects>.instance.PlaySound(offSound, transform.position);
        collider.layer = Layers.DEFAULT;
        if (onView != null)
        {
            onView.SetActive(false);
        }
        if (offView != null)
        {
            offView.SetActive(true);
        }
        if (animator != null)
        {
            animator.SetBool(animatorOnBool, false);
        }
    }
}
