/*
 * Briefly slows the game: Dilate restarts a tween that raises Time.timeScale from minTimeScale
 * back to 1 over duration, stepped by the assigned stepper, and Finish ends it early.
 */
using UnityEngine;
using BelriNia;

public class TimeDilation : MonoBehaviour
{
	public RealtimeStepper stepper;

	Tween tween;

	void OnEnable()
	{
	}

	public void Dilate(float duration, float minTimeScale, Ease ease)
	{
		if (enabled == false) { return; }

		if (tween != null && tween.isRunning) { tween.Stop(false); }

		tween = new Tween(new FloatValueUpdater(minTimeScale, 1, f => Time.timeScale = f), duration, ease, null, false);
		stepper.Add(tween);
	}

	public void Finish()
	{
		if (tween != null && tween.isRunning) { tween.Finish(); }
	}
}
