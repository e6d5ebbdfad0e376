/*
 * Base for board pieces with health: on Awake it takes the HasHealth component on the same object
 * and routes its damage and death events to overridable hooks.
 */
using UnityEngine;

public class HasHealthPiece : Piece
{
    public HasHealth hasHealth { get; set; }

    protected virtual void Awake()
    {
        hasHealth = GetComponent<HasHealth>();
        if (hasHealth == null)
        {
            Debug.LogError(name + " is a HasHealthPiece but does not have a HasHealth component");
        }
        hasHealth.onHealthEffected += OnHealthEffected;
        hasHealth.onKilled += OnKilled;
    }

    /// <summary>
    /// This forwards to the health component, so the death comes back through its onKilled event
    /// into OnKilled.
    /// </summary>
    public void Kill(HealthEffector effector = null)
    {
        hasHealth.Kill(effector);
    }

    protected virtual void OnHealthEffected(HealthEffector effector, int amount) { }
    protected virtual void OnKilled(HealthEffector effector) { }
}
