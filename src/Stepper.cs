/*
 * Steps a list of Steppable items each Update, or each FixedUpdate when fixedUpdate is set. It
 * scales the frame delta by timeScale and skips completed items unless they are retained. Removals
 * are queued and applied at the start of the next Step so the list does not change mid-loop. The
 * tagged default stepper also drops non-persistent steppables whenever BaseScene raises onAwake.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("SolveNix/Tween/Stepper")]
public class Stepper : MonoBehaviour, Steppable
{
	public float timeScale = 1f;
	public bool autoStep = true;
	public bool fixedUpdate = false;

	public bool fastForwarding { get { return fastForwardTo > 0; } }
	public float fastForwardTo = 0f;

	protected List<Steppable> steppables;

	protected float currentTime = 0;

	private List<Steppable> steppablesToRemove;
	private HashSet<Steppable> retainAfterComplete;

	[SerializeField]
	private Boolean ignoreGlobalTimescale = false;

	public Boolean dontRemoveOnLoad
	{
		get;
		set;
	}

	private static Stepper _instance;
	private const string DEFAULT_STEPPER_NAME = "default stepper";

	public float count{ get{ return steppables.Count; } }

	public virtual void Awake() {
		if( steppables == null ) {
			steppables = new List<Steppable>();
		}
		if( steppablesToRemove == null ) {
			steppablesToRemove = new List<Steppable>();
		}
		if( retainAfterComplete == null ) {
			retainAfterComplete = new HashSet<Steppable>();
		}
	}

	public bool isRunning{ get { return enabled && gameObject.activeInHierarchy; } }

	private void OnDestroy()
	{
		// Only the default stepper subscribed the handler; the next one found subscribes it again.
		if( _instance == this )
			BaseScene.onAwake -= OnSceneAwake;
	}

	public static Stepper defaultStepper
	{
		get {
			if( _instance == null)
			{
				// The default stepper is found by the tag DEFAULT_STEPPER_NAME. The scene-awake
				// handler is subscribed each time a new default stepper is found.
				_instance = GameObject.FindWithTag(DEFAULT_STEPPER_NAME).GetComponent<Stepper>();

				BaseScene.onAwake += OnSceneAwake;
				if(_instance == null )
				{
					Debug.LogError("Could not find an instance of Stepper");
				}
			}

			return _instance;
		}
	}

	public static bool stepperExists { get { return _instance != null; } }

	public virtual void Update() {
		if( !fixedUpdate && autoStep ) {
			this.Step( ignoreGlobalTimescale ? Time.unscaledDeltaTime : Time.deltaTime );
		}
	}

	public virtual void FixedUpdate(){
		if( fixedUpdate && autoStep ) {
			this.Step( ignoreGlobalTimescale ? Time.unscaledDeltaTime : Time.deltaTime );
		}
	}

	public virtual void Step(float seconds)
	{
		Step( seconds, false );
	}

	protected virtual void Step( float seconds, bool ignoreTimeScale ) {
		if( steppables == null ) {
			return;
		}

		//If we are fastforwarding, do it
		TryFastForward( seconds );

		//this prevents list modification errors
		for( int i = 0; i < steppablesToRemove.Count; i++ ) {
			steppables.Remove( steppablesToRemove[i] );
		}
		steppablesToRemove.Clear();

		float elapsedTime;
		if( ignoreTimeScale ) {
			elapsedTime = seconds;
		}
		else {
			// For example, 0.02 seconds at timeScale 0.5 steps every item by 0.01.
			elapsedTime = seconds * this.timeScale;
		}

		currentTime += elapsedTime;

		//step the tweens
		for( int i = 0; i < steppables.Count; i++ ) {

			// Completed items are only queued here, which keeps this loop's indices valid; they
			// leave the list at the start of the next Step.
			if( steppables[i].IsComplete() && !retainAfterComplete.Contains( steppables[i] ) ) {
				ScheduleRemoval( steppables[i] );
			}
			else {
				steppables[i].Step( elapsedTime );
			}
		}
	}

	public Boolean IsComplete()
	{
		return false;
	}

	private void TryFastForward( float seconds )
	{
		// Raises the global Time.timeScale to 10 while fastForwardTo counts down by the seconds
		// passed to Step. Once it reaches zero or below, Time.timeScale is set back to 1.
		if( fastForwarding ) {
			Time.timeScale = 10f;
			fastForwardTo -= seconds;

			if( !fastForwarding )
				Time.timeScale = 1f;
		}
	}

	//add a another steppable to the stepper
	public void Add(Steppable steppable)
	{
		if( steppables == null ) {
			steppables = new List<Steppable>();
		}

		steppables.Add(steppable);
	}

	//remove immediately
	public void RemoveImmediately(Steppable steppable){
		steppables.RemoveAll((Steppable s) => {
			return s == steppable;
		});
	}

	//remove later (used in step)
	public void ScheduleRemoval(Steppable steppable){
		if( steppablesToRemove == null ) {
			steppablesToRemove = new List<Steppable>();
		}

		steppablesToRemove.Add( steppable );
	}

	public static void OnSceneAwake()
	{
		if( _instance != null)
			_instance.RemoveNonPersistentSteppables();
	}

	public void RemoveNonPersistentSteppables()
	{
		// Runs on scene awake for the default stepper; only items flagged dontRemoveOnLoad
		// survive.
		steppables.RemoveAll( (steppable) => {
				return !steppable.dontRemoveOnLoad;
		});
	}

	/// <summary>
	/// Retained items keep being stepped after they complete, so they stay available to be
	/// replayed.
	/// </summary>
	public void RetainAfterComplete( Steppable steppable )
	{
		retainAfterComplete.Add( steppable );
	}

	/// <summary>
	/// Identity mapping; both conversions are virtual so subclasses can override them.
	/// </summary>
	public virtual float SecondsToStepperTime( float seconds )
	{
		return seconds;
	}

	public virtual float StepperTimeToSeconds( float time )
	{
		return time;
	}
}
