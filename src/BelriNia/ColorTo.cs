/*
 * A component in the Add Component menu that builds its tween with XGameObjectTween.colorTo on its
 * own game object, passing toColor and the shaderColor property name.
 */
using UnityEngine;
using BelriNia;

namespace BelriNia {
	[AddComponentMenu("SolveNix/Tween/Color To")]
	public class ColorTo : TweenComponent {
		public Color toColor;
		public string shaderColor = "_Color";

		override protected Tween createTween( float duration, Ease ease, System.Action onComplete ) {
			return XGameObjectTween.colorTo( gameObject, toColor, duration, ease, onComplete, shaderColor, true );
		}
	}
}
