/*
 * A component in the Add Component menu that builds its tween with XGameObjectTween.colorFrom on
 * its own game object, passing fromColor and the shaderColor property name.
 */
using UnityEngine;
using BelriNia;

namespace BelriNia {
	[AddComponentMenu("SolveNix/Tween/Color From")]
	public class ColorFrom : TweenComponent {
		public Color fromColor;
		public string shaderColor = "_Color";

		override protected Tween createTween( float duration, Ease ease, System.Action onComplete ) {
			return XGameObjectTween.colorFrom( gameObject, fromColor, duration, ease, onComplete, shaderColor, true );
		}
	}
}
