/*
 * A component in the Add Component menu that builds its tween with XGameObjectTween.moveFromTo on
 * its own game object, passing both the fromPosition and toPosition fields.
 */
using UnityEngine;
using BelriNia;

namespace BelriNia {
    [AddComponentMenu("SolveNix/Tween/Move From To")]
    public class MoveFromTo : TweenComponent {

		public Vector3 fromPosition;
		public Vector3 toPosition;
		
		override protected Tween createTween( float duration, Ease ease, System.Action onComplete ) {
			return XGameObjectTween.moveFromTo( gameObject, fromPosition, toPosition, duration, ease, onComplete, true );
		}
    }
}
