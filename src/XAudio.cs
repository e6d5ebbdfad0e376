using System;
using UnityEngine;

public static class XAudio {
  // The delay lasts as long as the clip plays at the source's pitch; stopping it stops the source,
  // and either way onComplete is called.
  public static BelriNia.Delay Play(AudioSource source, Action onComplete) {
    source.Play();
    float duration = source.clip != null ? source.clip.length / Mathf.Abs(source.pitch) : 0;
    return new BelriNia.Delay(duration, () => {
      if (source != null) source.Stop();
      if (onComplete != null) onComplete();
    });
  }
}
