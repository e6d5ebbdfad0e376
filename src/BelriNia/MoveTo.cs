/*
 * A component in the Add Component menu that builds its tween with XGameObjectTween.moveTo on its
 * own game object, targeting toPosition.
 */
using UnityEngine;
using BelriNia;

namespace BelriNia {
    [AddComponentMenu("SolveNix/Tween/Move To")]
    public class MoveTo : TweenComponent {

		public Vector3 toPosition;
		
		override protected Tween createTween( float duration, Ease ease, System.Action onComplete ) {
			return XGameObjectTween.moveTo( gameObject, toPosition, duration, ease, onComplete, true );
		}
    }
}
