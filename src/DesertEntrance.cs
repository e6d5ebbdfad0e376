/*
 * One-time trigger on a desert piece. The first player to enter refills their lifebar, plays the
 * bridge animation and fires a screen shake.
 */
using UnityEngine;

public class DesertEntrance : Piece {
	[SerializeField]
	private Animation bridge;

	private bool triggered;

	private void OnTriggerEnter(Collider collider) {
		Player player = collider.transform.root.GetComponent<Player>();
		// A non-player collider does not set triggered, so only a player uses up the trigger.
		if (triggered || player == null) {
			return;
		}

		player.lifebar.Refill();
		triggered = true;
		bridge.Play();
		Juice.FireKickShake(true);
	}
}
