/*
 * Each frame fills the voxel manager's field across its worldBounds with one layer at height 0,
 * with values drawn from Perlin noise. Grid points step by the manager's cellSize and are snapped
 * to multiples of it. The noise is reshaped by valueWeighting and mapped between minValue and
 * maxValue before being written with SetField.
 */
using UnityEngine;

public class VoxelTerrain : MonoBehaviour
{
    public uint minValue;
    public uint maxValue;
    public AnimationCurve valueWeighting;

	public float noiseScale = 1f;
    public float threshold = 0.5f;

    public Vector3 offset;

    public VoxelChunkManager voxelManager;
    private Bounds previousBounds;

    void Start()
    {
        previousBounds = voxelManager.worldBounds;
        previousBounds.center = new Vector3(float.MinValue, float.MinValue, float.MinValue);
    }

    void Update()
    {
        Generate();
    }

    public void Generate()
    {
        Bounds bounds = voxelManager.worldBounds;

        float delta = voxelManager.cellSize;

        for (float w = bounds.min.x; w < bounds.max.x; w += delta)
        {
            for (float d = bounds.min.z; d < bounds.max.z; d += delta)
            {
                // Rounding to the cell grid removes drift built up by adding delta repeatedly.
                float x = Mathf.Round(w / delta) * delta;
                float z = Mathf.Round(d / delta) * delta;

                float sx = x * noiseScale + offset.x;
                float sz = z * noiseScale + offset.z;

                float noise = valueWeighting.Evaluate(Mathf.PerlinNoise(sx, sz));

                // Example: minValue 1, maxValue 5 and weighted noise 0.6 give 3.4, which rounds to
                // 3. Lerp clamps its input, so curve outputs outside 0..1 still stay within the
                // range.
                uint value = (uint)Mathf.RoundToInt(Mathf.Lerp(minValue, maxValue, noise));

                voxelManager.SetField(new Vector3(x, 0, z), value);
            }
        }

        previousBounds = bounds;
    }
}
