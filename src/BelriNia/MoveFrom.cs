/*
 * A component in the Add Component menu that builds its tween with XGameObjectTween.moveFrom on
 * its own game object, using the fromPosition field.
 */
using UnityEngine;
using BelriNia;

namespace BelriNia {
    [AddComponentMenu("SolveNix/Tween/Move From")]
    public class MoveFrom : TweenComponent {

		public Vector3 fromPosition;

		override protected Tween createTween( float duration, Ease ease, System.Action onComplete ) {
			return XGameObjectTween.moveFrom( gameObject, fromPosition, duration, ease, onComplete, true );
		}
    }
}
