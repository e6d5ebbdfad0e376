/*
 * Holds one block of voxel cells as a 3D array of uint values, where 0 means empty, laid out from
 * the transform's origin at cellSize units per cell. All writes go through the integer indexer. It
 * allocates storage lazily, counts nonzero cells, raises onChange for each changed cell and raises
 * onEmpty when the count returns to zero. Neighbor links, set from outside, let GetCell read
 * face-adjacent values across chunk edges. Cell and CellCorners pack those neighbor values into
 * 4-bit masks per face.
 */
using System;
using UnityEngine;

public class VoxelChunk : MonoBehaviour {
  public event Action onChange;
  public event Action<VoxelChunk> onEmpty;
  public event Action onRemoved;
  public event Action onAdded;

  /// <summary>
  /// Indexed [x, y, z] and sized from numCells. It stays null until the first write.
  /// </summary>
  private uint[,,] fields;

  [HideInInspector]
  public VoxelChunk neighborLeft,
    neighborRight,
    neighborUp,
    neighborDown,
    neighborForward,
    neighborBack;

  public bool empty {
    get {
      return fields == null || count < 1;
    }
  }

  /// <summary>
  /// The number of nonzero cells, kept up to date only by the integer indexer's setter.
  /// </summary>
  private int count = 0;

  public Index3 numCells;
  public float cellSize;

  public Bounds bounds {
    get {
      // An axis-aligned world box whose minimum corner is transform.position; rotation and scale
      // are not applied. For example, numCells (16,1,16) and cellSize 0.5 give size (8,0.5,8),
      // centred at position + (4,0.25,4).
      Vector3 size = numCells.AsVector3() * cellSize;
      Vector3 center = transform.position + size / 2f;
      return new Bounds(center, size);
    }
  }

  public void Clear() {
    if (empty) return;

    // Clearing through the indexer keeps count right and fires onEmpty when the last cell goes to
    // zero, so it runs on the old storage before a chunk whose size changed gets new storage.
    for (int x = 0; x < fields.GetLength(0); x++) {
      for (int y = 0; y < fields.GetLength(1); y++) {
        for (int z = 0; z < fields.GetLength(2); z++) {
          this[x, y, z] = 0;
        }
      }
    }

    // If the shape is unchanged, the now-zeroed storage is reused; a different numCells shape gets
    // a fresh array.
    var shapeChanged = fields.GetLength(0) != numCells.x ||
     fields.GetLength(1) != numCells.y ||
     fields.GetLength(2) != numCells.z;

    if (fields == null || shapeChanged) {
      fields = new uint[numCells.x, numCells.y, numCells.z];
    }
  }

  public virtual void Add() {
    if (onAdded != null) onAdded();
  }

  public virtual void Remove() {
    if (onRemoved != null) onRemoved();
  }

  public void MarkChanged() {
    if (onChange != null) onChange();
  }

  public uint this[int x, int y, int z] {
    get {
      // Reads outside numCells, or before storage exists, return 0, so callers can probe past the
      // edges without checking.
      if (
        fields == null ||
        x < 0 || x > numCells.x - 1 ||
        y < 0 || y > numCells.y - 1 ||
        z < 0 || z > numCells.z - 1
      ) {
        return 0;
      }
      return fields[x, y, z];
    }
    set {
      if (fields == null) fields = new uint[numCells.x, numCells.y, numCells.z];

      // Indices are checked against the allocated array, not numCells; indices past its size are
      // ignored.
      if (
        x > fields.GetLength(0) - 1 ||
        y > fields.GetLength(1) - 1 ||
        z > fields.GetLength(2) - 1
      ) { return; }

      if (value != fields[x, y, z]) {
        // count grows only when an empty cell is filled, so it stays the number of filled cells.
        bool wasEmpty = fields[x, y, z] == 0;
        fields[x, y, z] = value;
        // onChange fires before count is updated, so a handler that reads empty still sees the old
        // count. onEmpty fires afterwards, when count is already 0.
        if (onChange != null) onChange();
        if (value == 0) {
          count--;
          if (count == 0 && onEmpty != null) onEmpty(this);
        } else if (wasEmpty) {
          count++;
        }
      }
    }
  }

  public uint this[Index3 index] {
    get {
      return this[index.x, index.y, index.z];
    }
    set {
      this[index.x, index.y, index.z] = value;
    }
  }

  public uint this[Vector3 point] {
    get {
      // A world point maps to a cell by rounding. With cellSize 1, an offset of 2.4 maps to cell 2
      // and 2.6 maps to cell 3, so each cell covers half a cell on either side of its origin.
      // Rotation and scale are ignored.
      Vector3 local = (point - transform.position) / cellSize;
      int x = Mathf.RoundToInt(local.x);
      int y = Mathf.RoundToInt(local.y);
      int z = Mathf.RoundToInt(local.z);
      return this[x, y, z];
    }
    set {
      Vector3 local = (point - transform.position) / cellSize;
      int x = Mathf.RoundToInt(local.x);
      int y = Mathf.RoundToInt(local.y);
      int z = Mathf.RoundToInt(local.z);
      this[x, y, z] = value;
    }
  }

  /// <summary>
  /// Holds one cell's value plus its six face neighbors, as returned by GetCell. Each State
  /// property is a 4-bit mask of which of the four neighbors around that face are nonzero, with a
  /// fixed bit order for each face.
  /// </summary>
  public struct Cell {
    public uint value;
    public uint right, left, up, down, forward, back;

    public static Cell EMPTY = new Cell(0, 0, 0, 0, 0, 0, 0);

    public Cell(uint value) : this(value, value, value, value, value, value, value) { }
    public Cell(uint value, uint right, uint left, uint up, uint down, uint forward, uint back) {
      this.value = value;
      this.right = right;
      this.left = left;
      this.up = up;
      this.down = down;
      this.forward = forward;
      this.back = back;
    }

    /// <summary>
    /// Bits are forward 1, down 2, back 4 and up 8. A cell whose only filled neighbors are up and
    /// forward gives 9.
    /// </summary>
    public uint leftState {
      get {
        uint result = 0;
        if (forward > 0) result |= 1;
        if (down > 0) result |= 2;
        if (back > 0) result |= 4;
        if (up > 0) result |= 8;
        return result;
      }
    }

    public uint rightState {
      get {
        uint result = 0;
        if (back > 0) result |= 1;
        if (down > 0) result |= 2;
        if (forward > 0) result |= 4;
        if (up > 0) result |= 8;
        return result;
      }
    }

    public uint upState {
      get {
        uint result = 0;
        if (left > 0) result |= 1;
        if (back > 0) result |= 2;
        if (right > 0) result |= 4;
        if (forward > 0) result |= 8;
        return result;
      }
    }

    public uint downState {
      get {
        uint result = 0;
        if (left > 0) result |= 1;
        if (forward > 0) result |= 2;
        if (right > 0) result |= 4;
        if (back > 0) result |= 8;
        return result;
      }
    }

    public uint backState {
      get {
        uint result = 0;
        if (left > 0) result |= 1;
        if (down > 0) result |= 2;
        if (right > 0) result |= 4;
        if (up > 0) result |= 8;
        return result;
      }
    }

    public uint forwardState {
      get {
        uint result = 0;
        if (right > 0) result |= 1;
        if (down > 0) result |= 2;
        if (left > 0) result |= 4;
        if (up > 0) result |= 8;
        return result;
      }
    }
  }

  /// <summary>
  /// Holds one cell's value plus its eight diagonal neighbors at x±1, y±1 and z±1, as filled by
  /// GetCellCorners. Left and Right are x-1 and x+1, back and front are z-1 and z+1, Top is y+1 and
  /// the others are y-1. Each State property masks the four corners on that side.
  /// </summary>
  public struct CellCorners {
    public uint value;
    public uint backLeft, backRight, frontLeft, frontRight,
      backLeftTop, backRightTop, frontLeftTop, frontRightTop;

    public static CellCorners EMPTY = new CellCorners(0, 0, 0, 0, 0, 0, 0, 0, 0);

    public CellCorners(uint value, uint backLeft, uint backRight, uint frontLeft, uint frontRight,
      uint backLeftTop, uint backRightTop, uint frontLeftTop, uint frontRightTop) {
      this.value = value;
      this.backLeft = backLeft;
      this.backRight = backRight;
      this.frontLeft = frontLeft;
      this.frontRight = frontRight;
      this.backLeftTop = backLeftTop;
      this.backRightTop = backRightTop;
      this.frontLeftTop = frontLeftTop;
      this.frontRightTop = frontRightTop;
    }

    public uint leftState {
      get {
        uint result = 0;
        if (frontLeft > 0) result |= 1;
        if (backLeft > 0) result |= 2;
        if (backLeftTop > 0) result |= 4;
        if (frontLeftTop > 0) result |= 8;
        return result;
      }
    }

    public uint rightState {
      get {
        uint result = 0;
        if (backRight > 0) result |= 1;
        if (frontRight > 0) result |= 2;
        if (frontRightTop > 0) result |= 4;
        if (backRightTop > 0) result |= 8;
        return result;
      }
    }

    public uint upState {
      get {
        uint result = 0;
        if (backLeftTop > 0) result |= 1;
        if (backRightTop > 0) result |= 2;
        if (frontRightTop > 0) result |= 4;
        if (frontLeftTop > 0) result |= 8;
        return result;
      }
    }

    /// <summary>
    /// Bits are frontLeft 1, frontRight 2, backRight 4 and backLeft 8. If only the two left corners
    /// are filled, the result is 9.
    /// </summary>
    public uint downState {
      get {
        uint result = 0;
        if (frontLeft > 0) result |= 1;
        if (frontRight > 0) result |= 2;
        if (backRight > 0) result |= 4;
        if (backLeft > 0) result |= 8;
        return result;
      }
    }

    public uint backState {
      get {
        uint result = 0;
        if (backLeft > 0) result |= 1;
        if (backRight > 0) result |= 2;
        if (backRightTop > 0) result |= 4;
        if (backLeftTop > 0) result |= 8;
        return result;
      }
    }

    public uint forwardState {
      get {
        uint result = 0;
        if (frontRight > 0) result |= 1;
        if (frontLeft > 0) result |= 2;
        if (frontLeftTop > 0) result |= 4;
        if (frontRightTop > 0) result |= 8;
        return result;
      }
    }
  }

  public Vector3 GetCellPosition(Index3 cell) {
    // This is the cell's origin in world space, the same point the Vector3 indexer rounds to.
    var pos = transform.position + (cell.AsVector3() * cellSize);
    return pos;
  }

  public Cell GetCell(Index3 index, uint outOfBoundsFill = 0) {
    return GetCell(index.x, index.y, index.z, outOfBoundsFill);
  }

  public Cell GetCell(int x, int y, int z, uint outOfBoundsFill = 0) {
    // Indices 0 to numCells inclusive pass this check. Anything further out returns a Cell whose
    // value and six faces all equal outOfBoundsFill.
    if (x < 0 || x > numCells.x || y < 0 || y > numCells.y || z < 0 || z > numCells.z) {
      return new Cell(outOfBoundsFill);
    }

    // Each face starts as outOfBoundsFill and keeps that value at a chunk edge with no neighbor
    // link.
    var right = outOfBoundsFill;
    var left = outOfBoundsFill;
    var up = outOfBoundsFill;
    var down = outOfBoundsFill;
    var forward = outOfBoundsFill;
    var back = outOfBoundsFill;

    // At the top edge, the face beyond is read from the neighbor's first layer; in a 16-wide
    // chunk, x 15 reads right from neighborRight[0, y, z]. The neighbor is indexed with this
    // chunk's numCells, so linked chunks need the same dimensions. When a dimension is 1, this
    // branch is taken and the low-side face reads this chunk at -1, which gives 0.
    if (x + 1 == numCells.x) {
      if (neighborRight != null) {
        right = neighborRight[0, y, z];
      }
      left = this[x - 1, y, z];
    } else if (x == 0) {
      if (neighborLeft != null) {
        left = neighborLeft[numCells.x - 1, y, z];
      }
      right = this[x + 1, y, z];
    } else {
      right = this[x + 1, y, z];
      left = this[x - 1, y, z];
    }

    if (y + 1 == numCells.y) {
      if (neighborUp != null) {
        up = neighborUp[x, 0, z];
      }
      down = this[x, y - 1, z];
    } else if (y == 0) {
      if (neighborDown != null) {
        down = neighborDown[x, numCells.y - 1, z];
      }
      up = this[x, y + 1, z];
    } else {
      up = this[x, y + 1, z];
      down = this[x, y - 1, z];
    }

    if (z + 1 == numCells.z) {
      if (neighborForward != null) {
        forward = neighborForward[x, y, 0];
      }
      back = this[x, y, z - 1];
    } else if (z == 0) {
      if (neighborBack != null) {
        back = neighborBack[x, y, numCells.z - 1];
      }
      forward = this[x, y, z + 1];
    } else {
      forward = this[x, y, z + 1];
      back = this[x, y, z - 1];
    }

    return new Cell(
      this[x, y, z],
      right, left, up, down, forward, back
    );
  }

  public CellCorners GetCellCorners(Index3 index) {
    return GetCellCorners(index.x, index.y, index.z);
  }

  public CellCorners GetCellCorners(int x, int y, int z) {
    // Only cells inside numCells are accepted. All eight corners come from this chunk alone, so
    // diagonals past its edges read 0 through the indexer instead of coming from neighbor chunks.
    if (x < 0 || x >= numCells.x || y < 0 || y >= numCells.y || z < 0 || z >= numCells.z) {
      return CellCorners.EMPTY;
    }

    var backLeft = this[x - 1, y - 1, z - 1];
    var backRight = this[x + 1, y - 1, z - 1];
    var frontLeft = this[x - 1, y - 1, z + 1];
    var frontRight = this[x + 1, y - 1, z + 1];
    var backLeftTop = this[x - 1, y + 1, z - 1];
    var backRightTop = this[x + 1, y + 1, z - 1];
    var frontLeftTop = this[x - 1, y + 1, z + 1];
    var frontRightTop = this[x + 1, y + 1, z + 1];

    var current = this[x, y, z];

    return new CellCorners(
      current,
      backLeft, backRight, frontLeft, frontRight,
      backLeftTop, backRightTop, frontLeftTop, frontRightTop
    );
  }

  public void OnDrawGizmosSelected() {
    Gizmos.color = Color.cyan;
    // Unlike bounds, the drawn size follows the transform's rotation and scale.
    var size = transform.TransformVector((numCells.AsVector3() * cellSize));
    var halfSize = size / 2f;
    var position = transform.position + halfSize;
    Gizmos.DrawWireCube(position, size);
  }
}
