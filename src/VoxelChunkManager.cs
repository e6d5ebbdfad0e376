/*
 * Manages a grid of VoxelChunk objects keyed by their world origin. Chunks are taken from a pool
 * on demand and returned when they empty or leave the bounds. World points snap to a chunk origin
 * through ChunkPosition, and cells are then found by rounding the offset from that origin, as
 * VoxelChunk does. Each new chunk is sized, registered and linked both ways to its existing
 * neighbors. size is only computed in Update, so worldBounds has zero size until the first frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class VoxelChunkManager : MonoBehaviour {
  public Index3 numChunkCells = new Index3(16, 1, 16);
  public Index3 numChunks = new Index3(2, 1, 2);
  public float cellSize;
  public Transform container;
  public VoxelChunkPool chunkPool;

  public bool removeEmptyChunks, removeOutOfBoundsChunks, fillBoundsWithChunks;

  /// <summary>
  /// Keys are chunk origins from ChunkPosition, compared with Vector3Comparer.
  /// </summary>
  private Dictionary<Vector3, VoxelChunk> chunks;
  private int chunkCount = 0;
  private Vector3 size;
  private Vector3 halfSize;

  public Vector3 chunkSize {
    get {
      return numChunkCells.AsVector3() * cellSize;
    }
  }
  public Bounds worldBounds {
    get {
      return new Bounds(transform.position + halfSize, size);
    }
  }

  public uint this[Vector3 point] {
    get {
      var chunk = GetChunk(point);
      // Reading can create a chunk, because GetChunk defaults createIfNeeded to true.
      return chunk[point];
    }
    set {
      var chunk = GetChunk(point);
      chunk[point] = value;
    }
  }

  public VoxelChunk SetField(Vector3 position, uint value) {
    // Points outside worldBounds return null.
    if (!worldBounds.Contains(position)) return null;

    // Erasing never creates a chunk: writing 0 where no chunk exists does nothing and returns
    // null.
    bool createIfNeeded = value != 0;

    var chunk = GetChunk(position, createIfNeeded: createIfNeeded);
    if (chunk != null) {
      Vector3 chunkPosition = chunk.transform.position;

      float xOffset = position.x - chunkPosition.x;
      float yOffset = position.y - chunkPosition.y;
      float zOffset = position.z - chunkPosition.z;

      var index = new Index3(
        Mathf.RoundToInt(xOffset / cellSize),
        Mathf.RoundToInt(yOffset / cellSize),
        Mathf.RoundToInt(zOffset / cellSize)
      );
      // With removeEmptyChunks set, clearing the last filled cell raises onEmpty inside this
      // write, so the chunk is released before it is returned.
      chunk[index] = value;
    }
    return chunk;
  }

  private void Awake() {
    chunks = new Dictionary<Vector3, VoxelChunk>(new Vector3Comparer());
  }

  private void Start() {
    FillBoundsWithChunks();
  }

  private void Update() {
    // Recomputed every frame so edits to numChunks, numChunkCells or cellSize take effect. The
    // defaults, with cellSize 1, give size (32,1,32).
    size = new Vector3(
      numChunks.x * chunkSize.x,
      numChunks.y * chunkSize.y,
      numChunks.z * chunkSize.z
    );
    halfSize = size / 2f;

    if (removeOutOfBoundsChunks) RemoveOutOfBoundsChunks();
    if (fillBoundsWithChunks) FillBoundsWithChunks();
  }

  private void RemoveOutOfBoundsChunks() {
    for (int i = 0; i < container.childCount; i++) {
      var child = container.GetChild(i);
      if (!child.gameObject.activeSelf) continue;

      var chunk = child.GetComponent<VoxelChunk>();
      if (!worldBounds.Intersects(chunk.bounds)) {
        RemoveChunk(chunk);
      }
    }
  }

  private void FillBoundsWithChunks() {
    for (int i = 0; i < numChunks.x; i++) {
      for (int j = 0; j < numChunks.y; j++) {
        for (int k = 0; k < numChunks.z; k++) {
          GetChunk(new Index3(i, j, k), createIfNeeded: true);
        }
      }
    }
  }

  /// <summary>
  /// dir is in chunk units, so Vector3.left finds the chunk one chunkSize.x to the left.
  /// </summary>
  private VoxelChunk GetNeighbor(VoxelChunk chunk, Vector3 dir, bool createIfNeeded = false) {
    Vector3 neighborPos = chunk.transform.position;

    neighborPos += new Vector3(
      dir.x * chunkSize.x,
      dir.y * chunkSize.y,
      dir.z * chunkSize.z
    );

    return GetChunk(neighborPos, createIfNeeded: createIfNeeded);
  }

  /// <summary>
  /// Each link is set in both directions, and every neighbor found gets MarkChanged so its onChange
  /// handlers see the new border. Missing neighbors are neither created nor linked.
  /// </summary>
  private void UpdateNeighbors(VoxelChunk chunk) {
    var up = GetNeighbor(chunk, Vector3.up);
    if (up != null) {
      chunk.neighborUp = up;
      up.neighborDown = chunk;
      up.MarkChanged();
    }

    var down = GetNeighbor(chunk, Vector3.down);
    if (down != null) {
      chunk.neighborDown = down;
      down.neighborUp = chunk;
      down.MarkChanged();
    }

    var right = GetNeighbor(chunk, Vector3.right);
    if (right != null) {
      chunk.neighborRight = right;
      right.neighborLeft = chunk;
      right.MarkChanged();
    }

    var left = GetNeighbor(chunk, Vector3.left);
    if (left != null) {
      chunk.neighborLeft = left;
      left.neighborRight = chunk;
      left.MarkChanged();
    }

    var forward = GetNeighbor(chunk, Vector3.forward);
    if (forward != null) {
      chunk.neighborForward = forward;
      forward.neighborBack = chunk;
      forward.MarkChanged();
    }

    var back = GetNeighbor(chunk, Vector3.back);
    if (back != null) {
      chunk.neighborBack = back;
      back.neighborForward = chunk;
      back.MarkChanged();
    }
  }

  public VoxelChunk GetChunk(Index3 index, bool createIfNeeded = true) {
    return GetChunk(ChunkPosition(index), createIfNeeded);
  }

  public VoxelChunk GetChunk(Vector3 position, bool createIfNeeded = true) {
    VoxelChunk result = null;

    position = ChunkPosition(position);

    if (chunks.ContainsKey(position)) {
      result = chunks[position];
    } else if (createIfNeeded) {
      // numCells, cellSize and position must be set before AddChunk. The dictionary key is the
      // transform position, and VoxelChunkTerrain's Add fills cells using these values.
      result = chunkPool.Take();

      result.transform.position = position;
      result.numCells = numChunkCells;
      result.cellSize = cellSize;
      result.transform.parent = container;
      AddChunk(result);
      UpdateNeighbors(result);
    }
    return result;
  }

  public void AddChunk(VoxelChunk chunk) {
    chunkCount++;
    if (removeEmptyChunks) {
      chunk.onEmpty += RemoveChunk;
    }
    // Dictionary.Add throws if a chunk is already registered at this position.
    chunks.Add(chunk.transform.position, chunk);
    chunk.Add();
  }

  public void RemoveChunk(VoxelChunk chunk) {
    // Unsubscribing before the release matters: a pool that clears the chunk drives its count to
    // zero, which raises onEmpty and would call RemoveChunk again.
    if (removeEmptyChunks) {
      chunk.onEmpty -= RemoveChunk;
    }

    chunks.Remove(chunk.transform.position);

    chunkPool.Release(chunk);
    chunk.Remove();
  }

  public VoxelChunk.Cell GetCell(Index3 index) {
    // index is a global cell index, and a missing chunk is created here. With cellSize 1 and
    // 16-cell chunks, (20,0,3) lies in the chunk at (16,0,0), so the local cell is (4,0,3).
    var chunk = GetChunk(index.AsVector3() * cellSize);

    var cellIndex = index - GetPositionIndex(chunk.transform.position);
    var cell = chunk.GetCell(cellIndex);

    return cell;
  }

  public Index3 GetPositionIndex(Vector3 position) {
    // Converts a world position to a global cell index by rounding, measured from the world
    // origin.
    var point = position / cellSize;
    return new Index3(Mathf.RoundToInt(point.x), Mathf.RoundToInt(point.y), Mathf.RoundToInt(point.z));
  }

  private Vector3 ChunkPosition(Index3 index) {
    var result = index.AsVector3();
    result.x *= chunkSize.x;
    result.y *= chunkSize.y;
    result.z *= chunkSize.z;

    return transform.position + result;
  }

  private Vector3 ChunkPosition(Vector3 position) {
    // Snaps a point to the origin of the chunk that holds the cell the point rounds to. With
    // cellSize 1 and 16-cell chunks, x 20.3 becomes cell 20, then 1.25, floored to 1, giving
    // origin 16. x 15.6 rounds into the next chunk, and x -0.6 gives origin -16.
    var adjusted = position;
    adjusted /= cellSize;
    adjusted.x = Mathf.Round(adjusted.x);
    adjusted.y = Mathf.Round(adjusted.y);
    adjusted.z = Mathf.Round(adjusted.z);
    adjusted.x /= numChunkCells.x;
    adjusted.y /= numChunkCells.y;
    adjusted.z /= numChunkCells.z;
    adjusted.x = Mathf.Floor(adjusted.x);
    adjusted.y = Mathf.Floor(adjusted.y);
    adjusted.z = Mathf.Floor(adjusted.z);

    adjusted.x *= chunkSize.x;
    adjusted.y *= chunkSize.y;
    adjusted.z *= chunkSize.z;
    return adjusted;
  }
}
