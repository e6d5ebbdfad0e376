/*
 * Plays tweens one after another. Add detaches each one from the default stepper and chains its
 * completion to start the next, while Step forwards time only to the current tween. The sequence
 * fires its own OnComplete once the last tween finishes.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace BelriNia {
	
	
	public class TweenSequence : BaseTween {
		
		List<BaseTween> steppables;
		int currentIndex = 0;
		
		public TweenSequence(bool autoStep = true) : base() {
			this.steppables = new List<BaseTween>(4);
			if (autoStep) {
				Stepper.defaultStepper.Add(this);
			}
		}
		
		public TweenSequence(BaseTween[] steppables, bool autoStep = true) : this(autoStep) {
			foreach (BaseTween steppable in steppables) {
				Add(steppable);
			}
		}
		
		public TweenSequence(BaseTween steppable1, BaseTween steppable2, bool autoStep = true) : this(autoStep) {
			Add(steppable1);
			Add(steppable2);
		}
		
		public TweenSequence(BaseTween steppable1, BaseTween steppable2, BaseTween steppable3, bool autoStep = true) : this(autoStep) {
			Add(steppable1);
			Add(steppable2);
			Add(steppable3);
		}
		
		
		
		
		
		public void Add(BaseTween steppable) {
			// Once removed, the tween advances only through this sequence's Step.
			Stepper.defaultStepper.RemoveImmediately(steppable);
			
			steppables.Add(steppable);
			
			// Overshoot carries over. With tweens of 1s and 2s and one Step of 1.3s, the first
			// completes with 0.3s in its leftOverTime, and the second is stepped by that 0.3s at
			// once.
			steppable.OnComplete += () => {
				currentIndex ++;
				if (currentIndex < steppables.Count) {
					steppables[currentIndex].Step(steppable.leftOverTime);
				}
				else {
					_leftOverTime = steppables[currentIndex-1].leftOverTime;
					FireOnComplete();
				}
			};
		}
		
		
		public override void Step(float seconds) {
			if (!hasBegun) {
				FireOnBegin();
				hasBegun = true;
			}
			
			// If no tweens were added, nothing is stepped and OnComplete never fires.
			if (currentIndex < steppables.Count) {
				steppables[currentIndex].Step(seconds);
			}
		}
		
		
		
	}
}
