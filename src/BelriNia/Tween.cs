using System;
using UnityEngine;

namespace BelriNia {
	/// <summary>
	/// Drives a ValueUpdater from 0 to 1 over duration seconds, with easing, looping and ping-pong.
	/// </summary>
	public class Tween : BaseTween {
		public delegate ValueUpdater ValueUpdaterProvider();
		
		
		public LoopType loopType { get;set; }
		
		/// <summary>
		/// Negative loops forever, positive counts the loops left, and 0 finishes at the end of the
		/// current pass.
		/// </summary>
		public int loopCount;
		
		
		public float progress { get { return _progress; } }
		
		public float rawProgress { get; private set; }
		
		public bool isReversed { get { return reverse; } }
		
		/// <summary>
		/// A completed tween reports neither paused nor running.
		/// </summary>
		public bool isPaused { get { return !complete && paused; } }
		
		public bool isRunning { get { return !complete && !paused; } }
		
		public bool isLooping { get { return loopCount != 0; } }
		
		public float time { get { return progress * duration; } }
		
		
		/// <summary>
		/// Both values come from the eased progress, so they follow the curve rather than elapsed
		/// seconds.
		/// </summary>
		public float timeRemaining { get { return (1 - progress) * duration; } }
		
		
		
		protected bool paused;
		
		protected ValueUpdater valueUpdater;

		
		
		
		
		private float secondsPassed = 0;
		private float duration;
		private Ease ease;
		private bool reverse = false;
		private float _progress;
		

		
		/// <summary>
		/// For subclasses that have no value updater, such as Delay.
		/// </summary>
		protected Tween(float duration, Action onComplete = null, bool autoStep = true) {
			Init(duration, null, onComplete, autoStep);
		}
		
		
		
		/// <summary>
		/// The updater is built when the tween begins, so targets are read at that moment, not at
		/// construction.
		/// </summary>
		public Tween(ValueUpdaterProvider valueUpdaterProvider, float duration, Ease ease = null, Action onComplete = null, bool autoStep = true, bool newTargetOnLoop = false) {
			OnBegin += () => {
				valueUpdater = valueUpdaterProvider();
			};
			
			if (newTargetOnLoop) {
				OnLoop += () => {
					valueUpdater = valueUpdaterProvider();
				};
			}
			
			Init(duration, ease, onComplete, autoStep);
		}
		
		
		public Tween(ValueUpdater valueUpdater, float duration, Ease ease = null, Action onComplete = null, bool autoStep = true) {
			this.valueUpdater = valueUpdater;

			Init(duration, ease, onComplete, autoStep);
		}
		
		
		
		private void Init(float duration, Ease ease, Action onComplete, bool autoStep) {
			this.duration = duration;
			
			
			if (ease == null)
				ease = EaseFunctions.linear;
			this.ease = ease;
			
			
			if (onComplete != null)
				OnComplete += onComplete;
			
			
			// Init resets loopType to Loop, so callers must set loop settings after construction.
			loopType = LoopType.Loop;
			
			// A zero or negative duration completes at once and fires OnComplete inside the
			// constructor, before callers can add handlers.
			if (duration <= 0) {
				Completed(0);
				return; // Don't add to stepper
			}
			
			if (autoStep) {
				Stepper.defaultStepper.Add(this);
			}
		}
		
		
		
		
		/// <summary>
		/// Does not reset hasBegun or loopCount, and does not add the tween to a stepper.
		/// </summary>
		public void Reset() {
			complete = false;
			paused = false;
			reverse = false;
			SetTime(0);
		}
		
		
		
		
		/// <summary>
		/// Stop this tween from animating.  Used OnComplete handlers will get called.
		/// </summary>
		public void Stop(bool sendOnComplete = true) {
			// Also returns early for a paused tween.
			if (!isRunning) return; // Already stopped
			
			Completed(0, sendOnComplete);
		}
		
		/// <summary>
		/// Immediately revert to the starting value.  Used OnComplete handlers will get called.
		/// </summary>
		public void Revert(bool sendOnComplete = true) {
			reverse = false;
			SetTime(0);
			// Goes through Completed, so listeners are notified unless told not to.
			Completed(0, sendOnComplete);
		}
		
		/// <summary>
		/// Immediately finish this tween, set the value to the finished value.
		/// </summary>
		public void Finish() {
			// Jumping to the end completes or loops according to the loop settings.
			SetTime(duration);
		}
		
		/// <summary>
		/// Update this tween to loop until stopped.
		/// </summary>
		public void Loop(LoopType loopType = LoopType.Loop) {
			this.loopType = loopType;
			this.loopCount = -1; // Infinite loop
		}
		
		/// <summary>
		/// Set the current time in seconds of the timeline.  Updates values to be correct at current time.
		/// </summary>
		public void SetTime(float seconds) {
			secondsPassed = seconds;
			// Step(0) reapplies the values at the new time; it is ignored while complete or
			// paused.
			Step(0);
		}
		
		
		public override void Step(float seconds) {
			if (complete || paused) return;
			
			if (!hasBegun) {
				FireOnBegin();
				hasBegun = true;
			}
			
			secondsPassed += seconds;
			
			
			// Tween is not complete
			if (secondsPassed < duration) {
				UpdateValues();
			}
			// Tween has completed
			else if (secondsPassed >= duration) {
				// Excess time is carried over: with duration 1 and 1.3s passed, the end value is
				// applied, then the next loop starts 0.3s in.
				float secondsOver = secondsPassed - duration;
				secondsPassed = duration;
				// The final value is applied before looping or completing, so listeners see the
				// end state.
				UpdateValues();
				
				// Handle loops
				if (isLooping) {
					Looped();
					secondsPassed = secondsOver;
					UpdateValues();
				}
				// All loops are finished
				else {
					Completed(secondsOver);
				}
			}
		}
		
		
		
		
		public void UpdateValues() {
			// 'Out' status
			float percent = secondsPassed/duration;
			
			// Reverse
			if (reverse && loopType == LoopType.PingPong) {
				percent = 1f - percent;
			}
			
			
			// rawProgress is the linear fraction; PingPong reverses it here, while PingPongEase
			// does not.
			rawProgress = Mathf.Clamp01(percent);
			
			
			
			percent = ease(percent);
			
			
			
			// Reverse ease
			if (reverse && loopType == LoopType.PingPongEase) {
				percent = 1f - percent;
			}
			
			// Clamping keeps updaters between from and to even for curves that leave [0,1].
			percent = Mathf.Clamp01(percent);
			
			_progress = percent;
			
			
			if (valueUpdater != null)
				valueUpdater.updateValue(percent);
		}
		
		
		/// <summary>
		/// Zeroing loopCount makes isLooping false.
		/// </summary>
		void Completed(float secondsOver, bool notifyListeners = true) {
			loopCount = 0;
			complete = true;
			
			_leftOverTime = secondsOver;
			
			if (notifyListeners)
				FireOnComplete();
		}
		
		
		/// <summary>
		/// In ping-pong, one full loop is a forward pass plus a backward pass, so OnFullLoop fires
		/// only when the direction returns to forward.
		/// </summary>
		void Looped() {
			
			if (loopType == LoopType.PingPong || loopType == LoopType.PingPongEase) {
				reverse = !reverse;
				if (!reverse) {
					FireOnFullLoop();
				}
			}
			
			if (loopCount > 0)
				loopCount --;
			
			FireOnLoop();
		}
		
		public void Pause() {
			SetPaused(true);
		}
		
		public void UnPause() {
			SetPaused(false);
		}
		
		public void SetPaused(bool paused) {
			this.paused = paused;
		}
		
		
		
		
		
		/// <summary>
		/// The fraction is kept: 2s into a 4s tween with a new duration of 8 becomes 4s.
		/// </summary>
		public void SetDuration(float duration, bool recalculateTime = true) {
			if (recalculateTime) {
				// Use percentage to recalculate the time in the new duration
				float percent = secondsPassed/this.duration;
				this.duration = duration;
				
				SetTime(percent*duration);
			}
			else {
				// Elapsed seconds are kept, so a shorter duration can make the tween finish on the
				// next step.
				this.duration = duration;
			}
		}
		
		
		public float GetDuration () {
			return this.duration;
		}

	}
}
