/*
 * Tweens this object's local position between where it is and that position plus amount over
 * duration, with the chosen ease; a disabled component ignores Kick and Finish.
 */
using UnityEngine;
using BelriNia;

public class Kickback : MonoBehaviour
{
	public float duration;
	public Vector3 amount;
	public EaseSelection ease;

	private Tween tween;

	void OnEnable()
	{
	}

	public void Kick(System.Action onComplete = null)
	{
		if (!enabled)
			return;

		// Finishing a running tween first keeps a half-done kick from being read as the rest
		// position below.
		if (tween != null && tween.isRunning)
			tween.Finish();
		Vector3 original = transform.localPosition;
		Vector3 target = original + amount;
		tween = new Tween(new Vector3ValueUpdater(target, original, position => {
			transform.localPosition = position;
		}), duration, EaseFunctions.getEaseForSelection(ease), onComplete, true);
	}

	public void Finish()
	{
		if (!enabled)
			return;
		if (tween != null && tween.isRunning)
			tween.Finish();
	}
}
