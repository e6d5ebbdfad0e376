using UnityEngine;

public static class XBounds {
  // The overlap of both boxes; boxes that do not overlap give an empty box at the near corner.
  public static Bounds Intersection(this Bounds bounds, Bounds other) {
    Vector3 min = Vector3.Max(bounds.min, other.min);
    Vector3 max = Vector3.Max(min, Vector3.Min(bounds.max, other.max));
    Bounds intersection = new Bounds();
    intersection.SetMinMax(min, max);
    return intersection;
  }
}
