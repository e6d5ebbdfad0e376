/*
 * Builds a tween that colours a sprite renderer from one colour to another, skipping updates once
 * the renderer is destroyed.
 */
using UnityEngine;
using BelriNia;

public static class XSpriteRenderer {
  public static Tween ColorFromTo(SpriteRenderer spriteRenderer, Color fromColor, Color toColor, float duration, Ease ease = null) {
    return new Tween(new ColorValueUpdater(fromColor, toColor, color => {
      if (spriteRenderer != null) spriteRenderer.color = color;
    }), duration, ease);
  }
}
