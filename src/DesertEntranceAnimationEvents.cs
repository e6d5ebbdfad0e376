/*
 * Plays the sound and shake for the bridge animation. A rope sound starts with it. The collapse
 * stops that sound, plays a snap and fires a shake, then activates the hole object.
 */
using UnityEngine;

public class DesertEntranceAnimationEvents : MonoBehaviour {
	[SerializeField]
	private GameObject hole;

	[SerializeField]
	private AudioSource ropeStretchSound;

	public void OnAnimationStart() {
		ropeStretchSound.Play();
	}

	public void OnBridgeCollapse() {
		Juice.FireKickShake(false);
		OnPlankFall();
		ropeStretchSound.Stop();
		XGameObject.Activate(hole);
	}

	public void OnPlankFall() {
		Singleton<SoundEffects>.instance.PlaySound("rope snap", transform.position, null, true);
	}
}
