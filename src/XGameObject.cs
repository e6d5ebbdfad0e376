using UnityEngine;

public static class XGameObject {
  public static void Activate(this GameObject gameObject) {
    gameObject.SetActive(true);
  }

  public static void Deactivate(this GameObject gameObject) {
    gameObject.SetActive(false);
  }

  public static bool IsActiveAndNotNull(this GameObject gameObject) {
    return gameObject != null && gameObject.activeInHierarchy;
  }

  // Sets the main texture of every renderer at or below the object, inactive ones too (skins).
  public static void SetTexture(this GameObject gameObject, Texture texture) {
    foreach (Renderer renderer in gameObject.GetComponentsInChildren<Renderer>(true)) {
      renderer.material.mainTexture = texture;
    }
  }
}
