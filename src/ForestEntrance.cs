/*
 * Enemy variant for a breakable forest gate. Any non-zero health change runs the base handling,
 * plays a break sound, fires a shake and refills the player's lifebar.
 */
using UnityEngine;

public class ForestEntrance : Enemy {
	protected override void OnHealthEffected(HealthEffector effector, int amount) {
		if (amount == 0) {
			return;
		}

		base.OnHealthEffected(effector, amount);

		Singleton<SoundEffects>.instance.PlaySound("wood gate break", transform.position, null, true);
		Juice.FireKickShake(true);
		if (player != null) {
			player.lifebar.Refill();
		}
	}
}
