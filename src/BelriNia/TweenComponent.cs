/*
 * Base class for tweens set up in the inspector. Each enable builds a fresh Tween through the
 * subclass's createTween and copies the loop settings onto it. The component destroys itself when
 * that tween completes.
 */
using UnityEngine;
using System;


namespace BelriNia {
	public abstract class TweenComponent : MonoBehaviour {
		public float duration = 1;
		public EaseSelection easeSelection;
		public int loopCount = 0;
		public LoopType loopType = LoopType.Loop;
		
		private Tween tween;
		private Ease ease = EaseFunctions.linear;
		private Action onComplete;
		
		
		protected TweenComponent() {
			
		}
		
		
		void OnEnable() {
			onComplete = () => {
				// Automatically destroy this component after it completes
				Destroy(this);
			};
			
			ease = EaseFunctions.getEaseForSelection(easeSelection);
			tween = createTween(duration, ease, onComplete);
			// Assigned after creation because the Tween constructor's Init resets loopType to
			// Loop.
			tween.loopCount = loopCount;
			tween.loopType = loopType;
		}
		
		void OnDisable() {
			if (tween != null) {
				// Stop the tween, don't trigger the complete event
				tween.Stop(false); 
			}
		}
		
		
		protected abstract Tween createTween(float duration, Ease ease, Action onComplete);
		
		public Tween getTween() {
			return tween;
		}
	}
}
