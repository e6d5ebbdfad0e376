/*
 * Scales a target by amount, then eases it back to its Awake-time scale with easeOutQuart whenever
 * a ValueChangeWatcher on the object raises onChange. The z scale is never multiplied.
 */
using BelriNia;
using UnityEngine;

public class TransformPulser : MonoBehaviour {
	public float amount;
	public float duration;
	public Transform pulseTarget;

	private ValueChangeWatcher valueWatcher;
	private Tween pulse;

	private Vector3ValueUpdater updater;

	private void Awake ()
	{
		if( valueWatcher == null )
			valueWatcher = GetComponent<ValueChangeWatcher>();

		if( pulseTarget == null )
			pulseTarget = transform;

		var localScale = pulseTarget.transform.localScale;
		var newScale = localScale * amount;
		newScale.z = localScale.z;

		updater = new Vector3ValueUpdater( newScale, localScale, (scale) => {
			pulseTarget.transform.localScale = scale;
		});
	}

	private void Update()
	{
		// Recomputes the start scale each frame from the resting scale, so a runtime change to
		// amount takes effect. For example, a rest scale of (1,1,1) with amount 1.2 starts at
		// (1.2,1.2,1).
		var newScale = updater.to * amount;
		newScale.z = updater.to.z;
		updater.setFromValue( newScale, false );
	}

	private void OnEnable()
	{
		if( valueWatcher != null )
			valueWatcher.onChange += Pulse;
	}

	private void OnDisable()
	{
		if( valueWatcher != null )
			valueWatcher.onChange -= Pulse;
	}

	public void Pulse()
	{
		if( pulse == null ) {
			pulse = new Tween( updater, duration, EaseFunctions.easeOutQuart );
			Stepper.defaultStepper.RetainAfterComplete( pulse );
			pulse.Pause();
			pulse.Reset();
		}
		else if( pulse.progress > 0.25f )
			pulse.Reset();
	}

	private void OnDestroy()
	{
		if( Stepper.stepperExists )
			Stepper.defaultStepper.ScheduleRemoval( pulse );
	}
}
