/*
 * Counts duration down each frame. When the count crosses one of tickTimes, it hides blinkObjects
 * for blinkDuration through a Delay. At zero it stops updating, optionally destroys the object,
 * and releases the completion particles.
 */
using UnityEngine;
using BelriNia;

public class TimedComponent : MonoBehaviour
{
	public float duration;
	public float[] tickTimes;
	public GameObject[] blinkObjects;
	public bool destroyOnComplete;
	public float blinkDuration = .4f;
	public ParticleSystem countdownCompleteParticles;

	void Update()
	{
		float oldDuration = duration;
		duration -= Time.deltaTime;

		// Completion disables the component, but the tick check below still runs for this frame.
		if (duration <= 0) { OnCountdownComplete(); }

		bool didTick = false;
		for (int i = 0; i < tickTimes.Length; i++)
		{ didTick = didTick || duration < tickTimes[i] && oldDuration >= tickTimes[i]; }

		if (didTick) { OnCountdownTick(); }
	}

	void SetVisible(bool visible=true)
	{
		for (int i = 0; i < blinkObjects.Length; i++)
		{ blinkObjects[i].SetActive(visible); }
	}

	protected virtual void OnCountdownTick()
	{
		// Ends any blink still pending before a new one begins.
		FinishDelay();
		SetVisible(false);
		delay = new Delay(blinkDuration, () => { SetVisible(true); }, true);
	}

	protected virtual void OnCountdownComplete()
	{
		enabled = false; // Stop updating timer.

		if (destroyOnComplete)
		{
			FinishDelay();
			Destroy(gameObject);
		}

		if (countdownCompleteParticles != null)
		{
			XParticleSystem.Release(countdownCompleteParticles, true);
		}
	}

	void FinishDelay()
	{
		if (delay != null && delay.isRunning) { delay.Finish(); }
	}

	private Delay delay;
	private bool destroying;

	void OnDestroy()
	{
		FinishDelay();
	}
}
