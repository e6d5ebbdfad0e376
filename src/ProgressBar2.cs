/*
 * Uses the same smoothing and easing as the scale-based bar, but writes the eased value into the
 * panel's anchorMax. This moves its far anchor to that fraction of the parent rect instead of
 * scaling the image.
 */
using UnityEngine;
using UnityEngine.UI;

	public class ProgressBar2 : MonoBehaviour {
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

		RectTransform rectTransform;

		void Awake() {
			progress = startProgress;
			smoothedProgress = startProgress;

			// The RectTransform is cached here, so progressPanel must be assigned before Awake
			// runs.
			rectTransform = progressPanel.rectTransform;
		}

		void Update() {
			if (smoothRate > 0) {
				smoothedProgress = Mathf.Lerp(smoothedProgress, progress, Time.deltaTime * smoothRate);
			} else {
				smoothedProgress = progress;
			}

			// Axes that are not selected keep their current anchor.
			Vector2 anchorMax = rectTransform.anchorMax;
			
			if (x) {
				anchorMax.x = easedProgress;
			}
			if (y) {
				anchorMax.y = easedProgress;
			}

			rectTransform.anchorMax = anchorMax;
		}
	}
