/*
 * A component in the global namespace that builds its tween with XGameObjectTween.colorFromTo on
 * its own game object, passing fromColor, toColor and the shaderColor property name.
 */
using UnityEngine;
using BelriNia;

[AddComponentMenu("SolveNix/Tween/Color From To")]
public class ColorFromTo : TweenComponent {
	public Color fromColor;
	public Color toColor;
	public string shaderColor = "_Color";

	override protected Tween createTween( float duration, Ease ease, System.Action onComplete ) {
		return XGameObjectTween.colorFromTo( gameObject, fromColor, toColor, duration, ease, onComplete, shaderColor, true );
	}
}
