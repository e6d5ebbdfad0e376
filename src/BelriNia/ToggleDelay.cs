/*
 * Delays that call Toggle(false) on the given Toggler from their OnLoop handler, with optional
 * looping and a random duration redrawn each loop.
 */
using UnityEngine;
using System;

namespace BelriNia {
	public class ToggleDelay : Delay {
		
		public ToggleDelay(float duration, Toggler toggler, bool autoStep = true) : base(duration, autoStep) {
			OnLoop += () => {
				toggler.Toggle(false);
			};
		}
		
		public ToggleDelay(float duration, Toggler toggler, LoopType loopType, int loopCount = -1, bool autoStep = true) : base(duration, autoStep) {
			// Assigned after the base constructor, whose Init resets loopType to Loop.
			this.loopType = loopType;
			this.loopCount = loopCount;
			
			OnLoop += () => {
				toggler.Toggle(false);
			};
		}
		
		public ToggleDelay(float minDuration, float maxDuration, Toggler toggler, LoopType loopType = LoopType.Loop, int loopCount = -1, bool autoStep = true)
			: this(UnityEngine.Random.Range(minDuration, maxDuration), toggler, loopType, loopCount, autoStep) {
			
			OnLoop += () => {
				// Passing false keeps secondsPassed, which equals the old duration here, from
				// being rescaled.
				SetDuration(UnityEngine.Random.Range(minDuration, maxDuration), false);
			};
		}
	}
}
