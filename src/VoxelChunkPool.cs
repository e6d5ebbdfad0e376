/*
 * A chunk pool that, when clearOnRelease is set, zeroes every cell before release, which raises
 * that chunk's onChange and onEmpty.
 */
using UnityEngine;

public class VoxelChunkPool : PrefabPool<VoxelChunk> {
  [SerializeField]
  public bool clearOnRelease;

  public override void Release(VoxelChunk chunk, bool deactivate = true) {
    if (clearOnRelease) {
      chunk.Clear();
    }
    base.Release(chunk, deactivate);
  }
}
