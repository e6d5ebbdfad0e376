/*
 * Shows progress by scaling an Image along x, y or both to the eased, smoothed progress value.
 * Setting progress clamps it to 0 to 1. Update moves the smoothed value toward it, or snaps to it
 * when smoothRate is 0 or less, and the easing curve then maps it to a scale.
 */
using UnityEngine;
using UnityEngine.UI;

	public class ProgressBar:MonoBehaviour {
		public Image progressPanel;
		public float smoothRate;
		public bool x = true, y;
		public float startProgress;
		public AnimationCurve easing = AnimationCurve.Linear(0, 0, 1, 1);

		float _progress;
		float smoothedProgress;
		public float easedProgress{
			get{ return easing.Evaluate(smoothedProgress); }
		}
		public float progress {
			get { return _progress; }
			set { _progress = Mathf.Clamp01(value); }
		}

		void Awake() {
			progress = startProgress;
			smoothedProgress = startProgress;
		}

		void Update() {
			if (smoothRate > 0) {
				// With smoothRate 5 and a frame of 0.02, each frame covers 10% of the remaining
				// gap. Lerp clamps t at 1, so very high rates snap.
				smoothedProgress = Mathf.Lerp(smoothedProgress, progress, Time.deltaTime * smoothRate);
			} else {
				smoothedProgress = progress;
			}

			// Axes that are not selected keep their current scale.
			var newScale = progressPanel.rectTransform.localScale;
			
			if (x) {
				newScale.x = easedProgress;
			}
			if (y) {
				newScale.y = easedProgress;
			}
			
			progressPanel.transform.localScale = newScale;
		}
	}
