/*
 * Builds a self-stepping sequence in Start from the listed TweenComponents' tweens, and destroys
 * this component when the sequence finishes.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BelriNia {
	[AddComponentMenu("SolveNix/Tween/Tween Sequence")]
	public class TweenSequenceComponent : MonoBehaviour {
		
		public int loopCount = 0;
		public LoopType loop = LoopType.Loop;
		
		public List<TweenComponent> tweens;
		
		protected TweenSequence sequence;
		
		
		
		void Start() {
			sequence = new TweenSequence(true);
			
			sequence.OnComplete += () => {
				// Automatically destroy this component after it completes
				Destroy(this);
			};
			
			// Relies on each component's OnEnable having already created its tween.
			foreach (TweenComponent tween in tweens) {
				sequence.Add(tween.getTween());
			}
		}
		
		
		
	}
}
