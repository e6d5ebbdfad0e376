/*
 * Drives low-health audio from the lifebar's warning state: a mixer lowpass cutoff, a lowpass
 * volume and a heartbeat's volume and pitch. Tweens fade the cutoff on start, on the player's
 * death and on destroy. While a fade runs, Update leaves the mixer alone. Otherwise Update either
 * pins the healthy values or interpolates toward the near-death values.
 */
using UnityEngine;
using UnityEngine.Audio;

public class LifebarAudio : MonoBehaviour
{
	[SerializeField]
	private Lifebar lifebar;

	[SerializeField]
	private AudioMixer mainMixer;

	[SerializeField]
	private AudioSource heartBeat;

	private BelriNia.Tween lowpassFade;

	/// <summary>
	/// These serialized defaults apply unless the Inspector overrides them.
	/// </summary>
	[SerializeField]
	private float lowpassCutoffHealthy = 22000f;

	[SerializeField]
	private float lowpassCutoffNearDeath = 1500f;

	[SerializeField]
	private float lowpassVolumeHealthy = 1f;

	[SerializeField]
	private float lowpassVolumeNearDeath = 0.5f;

	[SerializeField]
	private float minPitch = 0.5f;

	[SerializeField]
	private float maxPitch = 1.3f;

	[SerializeField]
	private float minVolume = 0.5f;

	[SerializeField]
	private float maxVolume = 1f;

	private void Start()
	{
		FadeLowpassTo(lowpassCutoffHealthy, 2f);
	}

	public void OnPlayerKilled()
	{
		// Disabling the component stops Update from overwriting the death fade.
		enabled = false;
		heartBeat.Stop();
		if (lifebar.depleted)
		{
			// The pop plays only when the lifebar is fully depleted.
			Singleton<SoundEffects>.instance.PlaySound("heart pop", transform.position);
		}
		FadeLowpassTo(lowpassCutoffNearDeath, 3f);
	}

	public void Beat()
	{
		heartBeat.Play();
	}

	private void FadeLowpassTo(float lowpassCutoff, float duration)
	{
		mainMixer.GetFloat("lowpass cutoff", out float currentCutoff);
		lowpassFade = new BelriNia.Tween(new BelriNia.FloatValueUpdater(currentCutoff, lowpassCutoff, delegate(float cutoff)
		{
			mainMixer.SetFloat("lowpass cutoff", cutoff);
		}), duration, EaseFunctions.easeOut);
	}

	private void Update()
	{
		// A running fade owns the cutoff, so per-frame writes wait until it ends.
		if (lowpassFade != null && lowpassFade.isRunning)
		{
			return;
		}
		if (!lifebar.isWarning)
		{
			mainMixer.SetFloat("lowpass cutoff", lowpassCutoffHealthy);
			mainMixer.SetFloat("lowpass volume", lowpassVolumeHealthy);
			return;
		}
		// With warnAmount 0.5 and the defaults, cutoff is 11750, lowpass volume 0.75, heartbeat
		// volume 0.75 and pitch 0.9; higher warning means louder, lower and more muffled.
		float t = lifebar.warnAmount;
		heartBeat.volume = Mathf.Lerp(minVolume, maxVolume, t);
		heartBeat.pitch = Mathf.Lerp(maxPitch, minPitch, t);
		float cutoff = Mathf.Lerp(lowpassCutoffHealthy, lowpassCutoffNearDeath, t);
		mainMixer.SetFloat("lowpass cutoff", cutoff);
		float volume = Mathf.Lerp(lowpassVolumeHealthy, lowpassVolumeNearDeath, t);
		mainMixer.SetFloat("lowpass volume", volume);
	}

	private void OnDestroy()
	{
		// When the app is not quitting, the cutoff is restored: a three-second fade back to
		// healthy is started and kept across scene loads, and the healthy value is also written at
		// once.
		if (!App.quiting)
		{
			if (lowpassFade != null && lowpassFade.isRunning)
			{
				lowpassFade.Stop(true);
			}
			FadeLowpassTo(lowpassCutoffHealthy, 3f);
			lowpassFade.dontRemoveOnLoad = true;
			mainMixer.SetFloat("lowpass cutoff", lowpassCutoffHealthy);
		}
	}
}
