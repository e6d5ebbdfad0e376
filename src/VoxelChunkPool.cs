using UnityEngine;

public class VoxelChunkPool : PrefabPool<VoxelChunk> {
  [SerializeField]
  public bool clearOnRelease;

  public override void Release(VoxelChunk go, bool deactivate = true) {
    // Clearing may fire onEmpty while the chunk is being released.
    if (clearOnRelease) {
      go.Clear();
    }
    base.Release(go, deactivate);
  }
}
