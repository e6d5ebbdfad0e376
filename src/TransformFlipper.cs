/*
 * Tweens a target's local Euler angles from fromRotation to toRotation whenever a
 * ValueChangeWatcher on the same object raises onChange. The tween is created on first use,
 * paused, and retained by the default stepper after completion. Each call runs Reset on it.
 */
using BelriNia;
using UnityEngine;

public class TransformFlipper : MonoBehaviour {
	[SerializeField]
	private Vector3 fromRotation;
	[SerializeField]
	private Vector3 toRotation;
	[SerializeField]
	private EaseSelection ease;
	public float duration;
	public Transform rotateTarget;

	private ValueChangeWatcher valueWatcher;
	private Tween rotator;

	private Vector3ValueUpdater updater;

	private void Awake ()
	{
		if( valueWatcher == null )
			valueWatcher = GetComponent<ValueChangeWatcher>();

		if( rotateTarget == null )
			rotateTarget = transform;

		updater = new Vector3ValueUpdater( fromRotation, toRotation, (rotation) => {
			rotateTarget.transform.localEulerAngles = rotation;
		});
	}

	private void OnEnable()
	{
		if( valueWatcher != null )
			valueWatcher.onChange += Rotate;
	}

	private void OnDisable()
	{
		if( valueWatcher != null )
			valueWatcher.onChange -= Rotate;
	}

	public void Rotate()
	{
		if( rotator == null ) {
			rotator = new Tween( updater, duration, EaseFunctions.getEaseForSelection(ease) );
			Stepper.defaultStepper.RetainAfterComplete( rotator );
			rotator.Pause();
		}

		rotator.Reset();
	}

	/// <summary>
	/// The default stepper retains the tween even after it completes, so its removal is queued
	/// explicitly when this object is destroyed.
	/// </summary>
	private void OnDestroy()
	{
		if( Stepper.stepperExists )
			Stepper.defaultStepper.ScheduleRemoval( rotator );
	}
}
