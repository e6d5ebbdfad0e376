/*
 * A component in the Add Component menu that builds its tween with XGameObjectTween.rotateBy on
 * its own game object, passing the byAmount rotation and the newTargetOnLoop flag.
 */
using UnityEngine;
using BelriNia;

namespace BelriNia {
    [AddComponentMenu("SolveNix/Tween/Rotate By")]
	public class RotateBy : TweenComponent {

		public Vector3 byAmount;
		public bool newTargetOnLoop;
		
		override protected Tween createTween( float duration, Ease ease, System.Action onComplete ) {
			return XGameObjectTween.rotateBy( gameObject, byAmount, duration, ease, onComplete, true, newTargetOnLoop );
		}
    }
}
