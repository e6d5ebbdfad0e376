using UnityEngine;

public static class XRenderer {
  // Reads the whole render texture into the texture, its lower left corner at offset.
  public static void CopyToTexture2D(RenderTexture renderTexture, Texture2D texture, Index2 offset) {
    RenderTexture previous = RenderTexture.active;
    RenderTexture.active = renderTexture;
    texture.ReadPixels(new Rect(0, 0, renderTexture.width, renderTexture.height), offset.x, offset.y);
    texture.Apply();
    RenderTexture.active = previous;
  }
}
