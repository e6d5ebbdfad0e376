/*
 * Colour helpers: copies with a replaced alpha, zero by default, and a brightness from the RGB
 * channels.
 */
using UnityEngine;

public static class XColor {
  public static Color GetTransparent(Color color) {
    return GetTransparent(color, 0);
  }

  public static Color GetTransparent(Color color, float alpha) {
    return new Color(color.r, color.g, color.b, alpha);
  }

  /// <summary>
  /// Same result as GetTransparent with the given alpha.
  /// </summary>
  public static Color Clone(Color color, float alpha) {
    return GetTransparent(color, alpha);
  }

  // Perceived luminance (Rec. 601 weights), 0 for black and 1 for white.
  public static float Brightness(this Color color) {
    return 0.299f * color.r + 0.587f * color.g + 0.114f * color.b;
  }
}
