/*
 * A component in the Add Component menu that builds its tween with XGameObjectTween.scaleFromTo on
 * its own game object, passing fromScale and toScale. Both scales default to Vector3.one.
 */
using UnityEngine;
using BelriNia;

namespace BelriNia
{
	[AddComponentMenu("SolveNix/Tween/Scale From To")]
	public class ScaleFromTo : TweenComponent
	{
		public Vector3 fromScale = Vector3.one;
		public Vector3 toScale = Vector3.one;
		
		protected override Tween createTween( float duration, Ease ease, System.Action onComplete )
		{
			return XGameObjectTween.scaleFromTo( gameObject, fromScale, toScale, duration, ease, onComplete, false, false, true );
		}
	}
}
