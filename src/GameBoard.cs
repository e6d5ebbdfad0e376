/*
 * Base for a board whose columns are addressed by centered x offsets but read through the indexer
 * with zero-based x; subclasses supply the lookup, clearing and per-row level. Awake builds the
 * list of centered column offsets and subscribes to kills, which, like AddOverride, record a cell
 * in cellOverrides as a zero-based index; OnDestroy unsubscribes. Helpers convert between cells
 * and positions scaled by cellSize, and FindNextCellType searches rows ahead for given cell types.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class GameBoard : MonoBehaviour
{
	private const int MAX_FIND_ROWS = 100;

	public HashSet<Index2> cellOverrides;

	public int width;

	public float cellSize;

	private List<int> xCache;

	/// <summary>
	/// For width 5 this is 2, so columns run -2..2 and AsZeroIndex maps -2 to 0.
	/// </summary>
	public int halfWidth => (width - 1) / 2;

	public abstract Cell this[int x, int y]
	{
		get;
	}

	public event Action<Index2> onCellOverride;

	public abstract void Clear();

	public abstract LevelV2 GetLevelAtRow(int row);

	protected virtual void Awake()
	{
		cellOverrides = new HashSet<Index2>();
		Killable.onAnyKilled += OnAnyKilled;
		// Holds every centered column offset, for example -2, -1, 0, 1, 2 when width is 5.
		xCache = new List<int>(width);
		for (int i = -halfWidth; i <= halfWidth; i++)
		{
			xCache.Add(i);
		}
	}

	private void OnDestroy()
	{
		Killable.onAnyKilled -= OnAnyKilled;
	}

	private void OnAnyKilled(Killable killable, HealthEffector healthEffector)
	{
		Piece piece = killable.piece;
		if (piece == null)
		{
			piece = killable.GetComponent<Piece>();
		}
		if (piece != null)
		{
			// Falls back to the killed object's own Piece component and records nothing when
			// neither exists.
			cellOverrides.Add(AsZeroIndex(piece.index));
		}
	}

	public void AddOverride(Index2 index)
	{
		cellOverrides.Add(AsZeroIndex(index));
		// Listeners receive the centered index, while the set stores the zero-based one.
		if (onCellOverride != null)
		{
			onCellOverride(index);
		}
	}

	public Vector3 GetCellPosition(Index2 cell, bool worldRelative = false)
	{
		// Returns board-local space unless worldRelative is set; rows run along z.
		Vector3 position = cell.AsVector2(true) * cellSize;
		if (worldRelative)
		{
			position = transform.TransformPoint(position);
		}
		return position;
	}

	public Index2 GetPositionCell(Vector3 position, bool boardLocal = false)
	{
		// When boardLocal is true the input is treated as world space and converted into board
		// space first. With cellSize 2, board-space (3.2, 0, 4.6) divides to (1.6, 2.3) and rounds
		// to cell (2, 2).
		Vector3 localPosition = position;
		if (boardLocal)
		{
			localPosition = transform.InverseTransformPoint(position);
		}
		localPosition /= cellSize;
		int x = Mathf.RoundToInt(localPosition.x);
		int y = Mathf.RoundToInt(localPosition.z);
		return new Index2(x, y);
	}

	public Cell this[Index2 index]
	{
		get
		{
			return this[index.x, index.y];
		}
	}

	public Index2 AsZeroIndex(Index2 cell)
	{
		int x = cell.x + halfWidth;
		return new Index2(x, cell.y);
	}

	public Index2 FromZeroIndex(Index2 cell)
	{
		int x = cell.x - halfWidth;
		return new Index2(x, cell.y);
	}

	public float worldWidth => cellSize * width;

	public Index2 FindNextCellType(ICollection<Cell.Type> cellTypes, int startRow, ICollection<Index2> ignoreCells = null, bool includeEmpty = false, int maxRows = MAX_FIND_ROWS)
	{
		// Reorders the column offsets at random so that when several cells in one row match, which
		// one is returned varies between calls.
		xCache.Sort((int a, int b) => UnityEngine.Random.value > 0.5f ? -1 : 1);
		// Searches rows startRow to startRow + maxRows - 1; ignoreCells and the result use
		// centered x.
		for (int i = startRow; i < startRow + maxRows; i++)
		{
			for (int j = 0; j < xCache.Count; j++)
			{
				int x = xCache[j];
				Index2 index = new Index2(x, i);
				if (ignoreCells != null && ignoreCells.Contains(index))
				{
					continue;
				}
				Cell cell = this[AsZeroIndex(index)];
				// Empty cells match only when includeEmpty is set.
				if ((cell == null && includeEmpty) || (cell != null && cellTypes.Contains(cell.type)))
				{
					return index;
				}
			}
		}
		// Index2.ZERO is returned when no row in range has a match.
		return Index2.ZERO;
	}

	public bool CellHasComponent<T>(Index2 index, float overlapRadius = 0.5f)
	{
		// The sphere is centered on the board-space position from GetCellPosition with its
		// default, not on a world-space point.
		Collider[] colliders = Physics.OverlapSphere(GetCellPosition(index), overlapRadius);
		for (int i = 0; i < colliders.Length; i++)
		{
			T component = colliders[i].GetComponent<T>();
			if (component != null)
			{
				return true;
			}
		}
		return false;
	}
}
