/*
 * A Tween with nothing to animate that only waits. The plain form runs its action on completion,
 * while the looping forms run it on every loop and can draw a new random duration each time.
 */
using UnityEngine;
using System;

namespace BelriNia {
	
	public class Delay : Tween {
		
		public Delay(float duration, Action action, bool autoStep = true) : base(duration, action, autoStep) {
		}
		
		public Delay(float duration, bool autoStep = true) : this(duration, (Action)null, autoStep) {
		}
		
		/// <summary>
		/// The action goes on OnLoop, not completion. loopType is assigned after the base
		/// constructor because Init resets it to Loop.
		/// </summary>
		public Delay(float duration, Action action, LoopType loopType, int loopCount = -1, bool autoStep = true) : base(duration, (Action)null, autoStep) {
			this.loopType = loopType;
			this.loopCount = loopCount;
			
			OnLoop += action;
		}
		
		public Delay(float minDuration, float maxDuration, Action action, LoopType loopType = LoopType.Loop, int loopCount = -1, bool autoStep = true)
			: this(UnityEngine.Random.Range(minDuration, maxDuration), action, loopType, loopCount, autoStep) {
			
			// This runs after the action. It passes false because secondsPassed still equals the
			// old duration at this point, and rescaling would jump straight to the end of the new
			// one.
			OnLoop += () => {
				SetDuration(UnityEngine.Random.Range(minDuration, maxDuration), false);
			};
		}
		
		public Delay(AnimationCurve durationProbability, Action action, LoopType loopType = LoopType.Loop, int loopCount = -1, bool autoStep = true)
			: this(durationProbability.Evaluate(UnityEngine.Random.value), action, loopType, loopCount, autoStep) {
			
			OnLoop += () => {
				SetDuration(durationProbability.Evaluate(UnityEngine.Random.value), false);
			};
		}
	}
}
