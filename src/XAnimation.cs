using System;
using UnityEngine;

public static class XAnimation {
  // The delay lasts as long as the clip plays at its state's speed and calls onComplete at its end.
  public static BelriNia.Delay Play(Animation animation, string clip, Action onComplete) {
    animation.Play(clip);
    AnimationState state = animation[clip];
    float duration = state != null ? state.length / Mathf.Abs(state.speed) : 0;
    return new BelriNia.Delay(duration, onComplete);
  }

  public static void SetNormalizedTime(Animation animation, float normalizedTime) {
    foreach (AnimationState state in animation) {
      state.normalizedTime = normalizedTime;
    }
  }

  // Sets every clip's speed so that it plays in the given number of seconds.
  public static void SetDuration(this Animation animation, float seconds) {
    foreach (AnimationState state in animation) {
      state.speed = state.length / seconds;
    }
  }
}
