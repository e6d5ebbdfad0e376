/*
 * A singleton stepper timed by the real clock rather than scaled game time. On each Update or
 * FixedUpdate, chosen by the inherited fixedUpdate flag, it measures the real seconds since the
 * last step and caps them. It then publishes them as deltaTime and steps with them.
 */
using UnityEngine;

/// <summary>
/// A stepper that advances using real time
/// </summary>
public class RealtimeStepper : Stepper {
	private static RealtimeStepper _instance;
	private static object _lock = new object();
	
	/// <summary>
	/// Set by OnDestroy. Once it is true, instance returns null instead of creating another object.
	/// </summary>
	private static bool applicationIsQuitting = false;
	
	
	public static RealtimeStepper instance {
		get {
			if (applicationIsQuitting) {
				Debug.LogWarning("RealtimeStepper instance already destroyed on application quit. Won't create again - returning null.");
				return null;
			}
			
			lock (_lock) {
				if (_instance == null) {
					_instance = (RealtimeStepper)FindObjectOfType(typeof(RealtimeStepper));
					
					// When duplicates exist, the error is logged and the first one found is
					// returned.
					if (FindObjectsOfType(typeof(RealtimeStepper)).Length > 1) {
						Debug.LogError("Something went really wrong.  There should never be more than 1 RealtimeStepper! Reopenning the scene might fix it.");
						return _instance;
					}
					
					if (_instance == null) {
						GameObject singleton = new GameObject();
						_instance = singleton.AddComponent<RealtimeStepper>();
						singleton.name = "realtime stepper";
						
						DontDestroyOnLoad(singleton);
						
						Debug.Log("An instance of RealtimeStepper is needed in the scene, so '" + singleton + "' was created with DontDestroyOnLoad.");
					}
				}
				
				return _instance;
			}
		}
	}
	
	
	
	
	private void OnDestroy() {
		applicationIsQuitting = true;
	}
	
	private float lastUpdate;
	
	void OnEnable() {
		ResetLastUpdate();
	}
	
	
	
	/// <summary>
	/// Capped at 0.05s, so a 0.3s hitch advances tweens by only 0.05s. It returns 0 while Time.time
	/// is still 0.
	/// </summary>
	private float realDeltaTime { 
		get { 
			if (Time.time == 0)
				return 0;
			return Mathf.Min(0.05f, Time.realtimeSinceStartup - lastUpdate); 
		} 
	}
	
	
	
	/// <summary>
	/// Resetting here keeps the paused interval out of the next delta.
	/// </summary>
	void OnApplicationPause(bool paused) {
		ResetLastUpdate();
	}
	
	
	public void ResetLastUpdate() {
		lastUpdate = Time.realtimeSinceStartup;
	}
	
	
	
	/// <summary>
	/// Static, so it holds the last delta computed by any instance.
	/// </summary>
	private static float frameDeltaTime = 0;
	
	/// <summary>
	/// The delta time since the last update.  Typically you will use this instead of Time.deltaTime within a tween's update to keep the delta time correct.
	/// </summary>
	public static float deltaTime {
		get {
			return frameDeltaTime;
		}
	}
	
	
	public override void Update() {
		if (!isRunning) return;
		if (!fixedUpdate && autoStep) {
			frameDeltaTime = realDeltaTime;
			Step(frameDeltaTime);
			// The timestamp is reset after Step, so the time Step itself takes counts toward the
			// next delta.
			ResetLastUpdate();
		}
	}
	
	
	
	public override void FixedUpdate() {
		if (!isRunning) return;
		if (fixedUpdate && autoStep) {
			frameDeltaTime = realDeltaTime;
			Step(frameDeltaTime);
			ResetLastUpdate();
		}
	}
	
	
	
}
