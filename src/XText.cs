/*
 * Tweens a Text's color. Flash eases once from one color to another with easeOutSine, and Pulse
 * loops the same tween back and forth. Both return the tween so the caller can control it.
 */
using BelriNia;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class XText {
  public static Tween Pulse(this Text text, Color fromColor, Color toColor, float duration) {
    var tween = text.Flash(fromColor, toColor, duration);
    tween.Loop(LoopType.PingPongEase);
    return tween;
  }

  public static Tween Flash(this Text text, Color fromColor, Color toColor, float duration) {
    var tween = new Tween(new ColorValueUpdater(fromColor, toColor, color => {
      text.color = color;
    }), duration, EaseFunctions.easeOutSine);
    return tween;
  }
}
