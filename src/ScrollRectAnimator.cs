/*
 * Animates a ScrollRect's horizontal position with an eased tween lasting scrollDuration seconds.
 * Each scroll call first stops any tween that is still running, so a new request replaces the
 * previous one.
 */
using BelriNia;
using UnityEngine;
using UnityEngine.UI;

public class ScrollRectAnimator : MonoBehaviour {
  [SerializeField]
  private ScrollRect scroll;
  [SerializeField]
  private float scrollDuration = 1f;

  private Tween tween;

  public void ScrollToEndX() {
    ScrollToX(1f);
  }

  public void ScrollToStartX() {
    ScrollToX(0f);
  }

  public void ScrollToX(float xNormalized) {
    Stop();
    tween = new Tween(new FloatValueUpdater(scroll.normalizedPosition.x, xNormalized, amount => {
      scroll.horizontalNormalizedPosition = amount;
    }), scrollDuration, EaseFunctions.easeOut);
  }

  public void ScrollByX(float xNormalized) {
    // The target is clamped to 0..1, so from 0.8 a step of 0.5 targets 1 rather than 1.3.
    ScrollToX(Mathf.Clamp01(scroll.horizontalNormalizedPosition + xNormalized));
  }

  public void Stop() {
    if (tween != null && tween.isRunning) tween.Stop(true);
  }
}
