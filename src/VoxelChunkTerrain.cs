/*
 * A chunk that fills itself as a heightmap when added. Each column's height comes from Perlin
 * noise at its world position, shaped by valueWeighting and scaled between minValue and maxValue.
 */
using UnityEngine;

public class VoxelChunkTerrain : VoxelChunk {
  public uint minValue, maxValue;
  public AnimationCurve valueWeighting;
  public Vector3 offset;
  public float noiseScale = 1f;
  public float threshold = 0.5f;

  public override void Add() {
    base.Add();
    for (int x = 0; x < numCells.x; x++) {
      for (int z = 0; z < numCells.z; z++) {
        var index = new Index3(x, 0, z);
        var cellPos = transform.position + index.AsVector3() * cellSize;
        var noiseValue = cellPos * noiseScale + offset;
        var weight = valueWeighting.Evaluate(Mathf.PerlinNoise(noiseValue.x, noiseValue.z));
        // A weight of 0.6 between 0 and 4 gives 2.4, which rounds to 2, so cells y 0 and 1 get
        // value 2. Heights beyond numCells.y are dropped by the indexer.
        var value = (uint)Mathf.RoundToInt(Mathf.Lerp(minValue, maxValue, weight));
        for (int y = 0; y < value; y++) {
          this[x, y, z] = value;
        }
      }
    }
  }
}
