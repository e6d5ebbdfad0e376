using UnityEngine;

public static class XTransform {
  // Children are detached at once, so the transform is empty before Destroy takes effect at the end
  // of the frame.
  public static void DestroyAllChildren(Transform transform) {
    for (int i = transform.childCount - 1; i >= 0; i--) {
      Transform child = transform.GetChild(i);
      child.SetParent(null, false);
      Object.Destroy(child.gameObject);
    }
  }
}
