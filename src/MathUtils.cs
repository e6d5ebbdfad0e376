/*
 * Integer and weight-array math helpers.
 */
using UnityEngine;

public static class MathUtils
{
  public static int Mod (int x, int m)
  {
    // Adding m makes negative results positive: Mod(-1, 3) gives 2.
    return (x % m + m) % m;
  }

  public static void NormalizeWeights (ref float[] weights, float total = 1, float maxMultiplier = 2.0f)
  {
    float sum = 0;
    for (int i = 0; i < weights.Length; i++)
    {
      sum += weights[i];
    }
    // Capped: weights 0.2,0.2 toward 1 are doubled, not scaled 2.5.
    float mul = Mathf.Min (total / sum, maxMultiplier);
    for (int i = 0; i < weights.Length; i++)
    {
      weights[i] *= mul;
    }
  }
}
