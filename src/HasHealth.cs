/*
 * Health component that clamps changes to 0..maxHealth. It lets a before-handler veto a change,
 * reports the applied change, and kills the object at zero when autoKill is set.
 */
using System;
using UnityEngine;

public class HasHealth : Killable {
    public int maxHealth = 1;

    public int health { get; set; }

    public event Action<HealthEffector, int> onHealthEffected;
    public event Func<HealthEffector, int, bool> beforeHealthEffected;

    [SerializeField]
    private bool autoKill = true;

    protected virtual void Awake() {
        health = maxHealth;
    }

    /// <summary>
    /// The empty OnEnable gives the component an enable toggle. EffectHealth relies on that,
    /// returning 0 while disabled.
    /// </summary>
    void OnEnable() {}

    public virtual int EffectHealth(int amount, HealthEffector effector = null) {
        if (!enabled) {
            return 0;
        }

        // Only the clamped difference is applied and returned. For example, health 3 with
        // maxHealth 5 and amount -5 gives a delta of -3.
        int newAmount = Mathf.Clamp(health + amount, 0, maxHealth);
        int deltaAmount = newAmount - health;

        // With several subscribers, only the last handler's return value decides. When that
        // handler returns false, health is left unchanged.
        if (beforeHealthEffected != null && !beforeHealthEffected(effector, deltaAmount)) {
            return 0;
        }

        health += deltaAmount;

        if (onHealthEffected != null) {
            onHealthEffected(effector, deltaAmount);
        }

        if (health == 0 && autoKill) {
            Kill(effector);
        }

        return deltaAmount;
    }

		/// <summary>
		/// Restores full health without raising any event.
		/// </summary>
		public void Reset() {
			health = maxHealth;
		}
}
