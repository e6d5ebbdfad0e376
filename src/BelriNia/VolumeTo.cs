/*
 * Inspector component that, on enable, builds a volume tween toward toVolume. It uses the base
 * class's duration, ease and self-destroying completion callback.
 */
using System;
using UnityEngine;

namespace BelriNia {

	/// <summary>
	/// Tween AudioSource's volume property
	/// </summary>
	[AddComponentMenu("SolveNix/Tween/Volume To")]
	public class VolumeTo : TweenComponent {
		
		public float toVolume;
		
		protected override Tween createTween(float duration, Ease ease, Action onComplete) {
			return gameObject.volumeTo(toVolume, duration, ease, onComplete, true);
		}
		
	}// class
}
