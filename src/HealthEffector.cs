/*
 * Applies a fixed health change to whatever enters its trigger. It first lets beforeEffect veto
 * the collider and lets a DamageShield on the target adjust the amount. Targets with HasHealth go
 * through Effect. Targets with only Killable are killed outright. Either path raises the events
 * and can destroy this object afterwards.
 */
using System;
using UnityEngine;

public class HealthEffector : MonoBehaviour {
	public int healthEffect;
	public string soundEffect;
	public bool alwaysPlaySound;

	[SerializeField]
	private bool destroyOnEffect;

	public event Func<Collider, bool> beforeEffect;
	public event Action<HasHealth> onEffect;
	public event Action<Killable> onKill;
	public event Action<HasHealth> onEffectOrKill;

	void OnEnable() {}

	public void OnTriggerEnter(Collider collider) {
		if (!enabled || (beforeEffect != null && !beforeEffect(collider))) {
			return;
		}

		int healthEffect = this.healthEffect;
		// The shield is searched in the collider's children, and its result replaces the
		// configured effect for this hit.
		DamageShield damageShield = collider.GetComponentInChildren<DamageShield>();
		if (damageShield != null) {
			healthEffect = damageShield.OnHealthEffect(this.healthEffect, this);
		}

		HasHealth hasHealth = collider.GetComponent<HasHealth>();
		if (hasHealth != null) {
			Effect(hasHealth, healthEffect);
		} else {
			// A target without HasHealth is killed directly. onEffectOrKill then gets null because
			// no HasHealth exists.
			Killable killable = collider.GetComponent<Killable>();
			if (killable != null) {
				killable.Kill(this);

				if (onEffectOrKill != null) {
					onEffectOrKill(null);
				}

				if (onKill != null) {
					onKill(killable);
				}

				if (destroyOnEffect) {
					Destroy(gameObject);
				}
			}
		}
	}

	/// <summary>
	/// This can be called directly, which skips the beforeEffect check and any shield.
	/// </summary>
	public virtual void Effect(HasHealth hasHealth, int amount) {
		if (!enabled) {
			return;
		}

		int deltaAmount = hasHealth.EffectHealth(amount, this);
		// onKill fires whenever health is at or below zero after the change, including when it was
		// already zero.
		if (hasHealth.health <= 0 && onKill != null) {
			onKill(hasHealth);
		}

		// The sound plays only when health actually changed, unless alwaysPlaySound is set.
		if (deltaAmount != 0 || alwaysPlaySound) {
			Singleton<SoundEffects>.instance.PlaySound(soundEffect, transform.position, null, true);
		}

		if (onEffect != null) {
			onEffect(hasHealth);
		}

		if (onEffectOrKill != null) {
			onEffectOrKill(hasHealth);
		}

		// Destroy comes after all events, so subscribers still see this object.
		if (destroyOnEffect) {
			Destroy(gameObject);
		}
	}
}
