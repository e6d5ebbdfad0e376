/*
 * Extension methods that build Tweens moving, turning, scaling, recolouring or changing the volume
 * of a GameObject. Each one hands Tween a provider that makes a new ValueUpdater, so start values
 * such as the current position or colour are read each time the provider runs rather than when the
 * method is called. The setters do nothing once the transform or material reports null, as a
 * destroyed Unity object does. Every method except volumeTo goes through Create, which handles a
 * duration of zero or less.
 */
using System;
using UnityEngine;

namespace BelriNia {
	public static class XGameObjectTween {
		
		public static Tween moveTo(this GameObject gameObject, Vector3 toPosition, float duration, Ease ease = null, Action onComplete = null, bool autoStep = true) {
			Transform transform = gameObject.transform;
			// Works in world space. Passing false for newTargetOnLoop keeps the start from being
			// read again at each loop.
			return Create(() => new Vector3ValueUpdater(transform.position, toPosition, PositionSetter(transform)), duration, ease, onComplete, autoStep, false);
		}
		
		// Targets are read when the tween begins, and again at each loop when newTargetOnLoop is set.
		public static Tween moveBy(this GameObject gameObject, Vector3 byAmount, float duration, Ease ease = null, Action onComplete = null, bool autoStep = true, bool newTargetOnLoop = true) {
			Transform transform = gameObject.transform;
			// Because newTargetOnLoop defaults to true, each loop starts from wherever the object
			// is, so a byAmount of (0,1,0) repeated over three loops raises it by three units.
			return Create(() => new Vector3ValueUpdater(transform.position, transform.position + byAmount, PositionSetter(transform)), duration, ease, onComplete, autoStep, newTargetOnLoop);
		}
		
		public static Tween moveFrom(this GameObject gameObject, Vector3 fromPosition, float duration, Ease ease = null, Action onComplete = null, bool autoStep = true) {
			Transform transform = gameObject.transform;
			// Goes from the given point back to the world position the object has when the
			// provider runs.
			return Create(() => new Vector3ValueUpdater(fromPosition, transform.position, PositionSetter(transform)), duration, ease, onComplete, autoStep, false);
		}
		
		public static Tween moveFromTo(this GameObject gameObject, Vector3 fromPosition, Vector3 toPosition, float duration, Ease ease = null, Action onComplete = null, bool autoStep = true) {
			Transform transform = gameObject.transform;
			return Create(() => new Vector3ValueUpdater(fromPosition, toPosition, PositionSetter(transform)), duration, ease, onComplete, autoStep, false);
		}
		
		// Euler angles in the object's own space, so turns of 180 degrees and more keep their direction.
		public static Tween rotateBy(this GameObject gameObject, Vector3 byAngles, float duration, Ease ease = null, Action onComplete = null, bool autoStep = true, bool newTargetOnLoop = true) {
			Transform transform = gameObject.transform;
			// Interpolates the angle vector itself, not two orientations: halfway through
			// (0,360,0) the object is at start times Euler(0,180,0), and it ends a full turn later
			// back where it began.
			return Create(() => {
				Quaternion start = transform.localRotation;
				return new Vector3ValueUpdater(Vector3.zero, byAngles, (angles) => {
					if (transform != null) transform.localRotation = start * Quaternion.Euler(angles);
				});
			}, duration, ease, onComplete, autoStep, newTargetOnLoop);
		}
		
		public static Tween rotateTo(this GameObject gameObject, Vector3 toAngles, float duration, Ease ease = null, Action onComplete = null, bool autoStep = true) {
			Transform transform = gameObject.transform;
			// Goes between two world orientations, so a toAngles of (0,360,0) names the same end
			// as (0,0,0).
			return Create(() => new QuaternionValueUpdater(transform.rotation, Quaternion.Euler(toAngles), (rotation) => {
				if (transform != null) transform.rotation = rotation;
			}), duration, ease, onComplete, autoStep, false);
		}
		
		public static Tween colorFrom(this GameObject gameObject, Color fromColor, float duration, Ease ease = null, Action onComplete = null, string shaderColor = "_Color", bool autoStep = true) {
			// The missing end is filled with the colour the material has when the provider runs.
			return Create(() => ColorUpdater(gameObject, fromColor, null, shaderColor), duration, ease, onComplete, autoStep, false);
		}
		
		public static Tween colorTo(this GameObject gameObject, Color toColor, float duration, Ease ease = null, Action onComplete = null, string shaderColor = "_Color", bool autoStep = true) {
			return Create(() => ColorUpdater(gameObject, null, toColor, shaderColor), duration, ease, onComplete, autoStep, false);
		}
		
		public static Tween colorFromTo(this GameObject gameObject, Color fromColor, Color toColor, float duration, Ease ease = null, Action onComplete = null, string shaderColor = "_Color", bool autoStep = true) {
			return Create(() => ColorUpdater(gameObject, fromColor, toColor, shaderColor), duration, ease, onComplete, autoStep, false);
		}
		
		// relative: fromScale and toScale multiply the scale the object has when the tween begins (and at
		// each loop when newTargetOnLoop is set).
		public static Tween scaleFromTo(this GameObject gameObject, Vector3 fromScale, Vector3 toScale, float duration, Ease ease = null, Action onComplete = null, bool relative = false, bool newTargetOnLoop = false, bool autoStep = true) {
			Transform transform = gameObject.transform;
			return Create(() => {
				// With relative set and localScale (2,2,2), a fromScale of 0.5 and a toScale of 1
				// scale from (1,1,1) to (2,2,2). Without relative, both values are absolute.
				Vector3 baseScale = relative ? transform.localScale : Vector3.one;
				return new Vector3ValueUpdater(Vector3.Scale(fromScale, baseScale), Vector3.Scale(toScale, baseScale), (scale) => {
					if (transform != null) transform.localScale = scale;
				});
			}, duration, ease, onComplete, autoStep, newTargetOnLoop);
		}
		
		public static Tween volumeTo(this GameObject gameObject, float toVolume, float duration, Ease ease = null, Action onComplete = null, bool autoStep = true) {
			// Hands the object's AudioSource to XAudioTween.volumeTo with the same arguments.
			return XAudioTween.volumeTo(gameObject.GetComponent<AudioSource>(), toVolume, duration, ease, onComplete, autoStep);
		}
		
		
		// A tween of no duration completes inside its constructor without updating, so the end value is
		// applied here first.
		private static Tween Create(Tween.ValueUpdaterProvider provider, float duration, Ease ease, Action onComplete, bool autoStep, bool newTargetOnLoop) {
			// The provider runs here to set the end value, so moveTo with a duration of 0 leaves
			// the object at toPosition before this call returns.
			if (duration <= 0) {
				provider().updateValue(1f);
			}
			return new Tween(provider, duration, ease, onComplete, autoStep, newTargetOnLoop);
		}
		
		private static Action<Vector3> PositionSetter(Transform transform) {
			return (position) => {
				if (transform != null) transform.position = position;
			};
		}
		
		// A missing end is the material's colour when the tween begins.
		private static ValueUpdater ColorUpdater(GameObject gameObject, Color? fromColor, Color? toColor, string shaderColor) {
			// Renderer.material gives this renderer its own material instance, so the colour
			// change does not reach other objects that share the material.
			Material material = gameObject.GetComponent<Renderer>().material;
			Color current = material.GetColor(shaderColor);
			return new ColorValueUpdater(fromColor ?? current, toColor ?? current, (color) => {
				if (material != null) material.SetColor(shaderColor, color);
			});
		}
	}
}
