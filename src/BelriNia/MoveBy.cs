/*
 * A component in the Add Component menu that builds its tween with XGameObjectTween.moveBy on its
 * own game object, passing the byAmount offset and the newTargetOnLoop flag.
 */
using UnityEngine;
using BelriNia;

namespace BelriNia {
    [AddComponentMenu("SolveNix/Tween/Move By")]
    public class MoveBy : TweenComponent {

		public Vector3 byAmount;
		public bool newTargetOnLoop;

		override protected Tween createTween( float duration, Ease ease, System.Action onComplete ) {
			return XGameObjectTween.moveBy( gameObject, byAmount, duration, ease, onComplete, true, newTargetOnLoop );
		}
    }
}
