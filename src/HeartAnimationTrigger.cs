/*
 * Relays heart animation events (OnBeat and OnBeatDown, such as from animation events on this
 * object) to the assigned Lifebar.
 */
using UnityEngine;

public class HeartAnimationTrigger : MonoBehaviour {
	[SerializeField] private Lifebar lifebar;

	public void OnBeat () {
		lifebar.OnBeat();
	}

	public void OnBeatDown () {
		lifebar.OnBeatDown();
	}
}
