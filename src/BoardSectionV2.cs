/*
 * Holds a weighted grid of Cell objects indexed [x, y], with x across the width and y along the
 * length. Instances order themselves by weighting, then by name. The constructor fixes the width
 * at 3 and allocates through SetSize, and SetCells can swap in a whole prepared array. The
 * indexers check bounds against size, while Count, SetAllProbabilities and HasCellType scan the
 * grid.
 */
using System;
using UnityEngine;

[Serializable]
public class BoardSectionV2 : Weighting.Weighted, IComparable<BoardSectionV2>
{
	private Cell[,] cells;

	public string name
	{
		get;
		set;
	}

	public float weighting
	{
		get;
		set;
	}

	public Index2 size
	{
		get;
		set;
	}

	public bool canShiftX
	{
		get;
		set;
	}

	/// <summary>
	/// Starts three wide with the given length, canShiftX on and a weighting of 1.
	/// </summary>
	public BoardSectionV2(string name, int length = 4)
	{
		this.name = name;
		canShiftX = true;
		SetSize(3, length);
		weighting = 1f;
	}

	/// <summary>
	/// Stores the caller's array itself rather than a copy and leaves size unchanged, so size must
	/// match the array's dimensions for the indexers and HasCellType to read it correctly.
	/// </summary>
	public void SetCells(Cell[,] cells)
	{
		this.cells = cells;
	}

	public Cell this[int x, int y]
	{
		get
		{
			// Out-of-range reads return null; writes through the Index2 indexer outside size are
			// dropped.
			if (x < 0 || x >= size.x || y < 0 || y >= size.y)
			{
				return null;
			}
			return cells[x, y];
		}
	}

	public Cell this[Index2 index]
	{
		get
		{
			return this[index.x, index.y];
		}
		set
		{
			if (index.x >= 0 && index.x < size.x && index.y >= 0 && index.y < size.y)
			{
				cells[index.x, index.y] = value;
			}
		}
	}

	public void Clear()
	{
		cells = null;
	}

	public void SetSize(int width, int length)
	{
		size = new Index2(width, length);
		if (cells != null)
		{
			// Keeps the overlapping block from index 0: shrinking 3x4 to 3x2 keeps rows 0 and 1,
			// and growing leaves the new slots null.
			Cell[,] resized = new Cell[size.x, size.y];
			int keptWidth = Mathf.Min(resized.GetLength(0), cells.GetLength(0));
			int keptLength = Mathf.Min(resized.GetLength(1), cells.GetLength(1));
			for (int i = 0; i < keptLength; i++)
			{
				for (int j = 0; j < keptWidth; j++)
				{
					resized[j, i] = cells[j, i];
				}
			}
			cells = resized;
		}
		else
		{
			cells = new Cell[size.x, size.y];
		}
	}

	public void Shift(int x, int y)
	{
		// Each cell moves by (x, y) into a fresh grid, with its destination computed by
		// MathUtils.Mod against size.
		Cell[,] shifted = new Cell[size.x, size.y];
		for (int i = 0; i < size.y; i++)
		{
			for (int j = 0; j < size.x; j++)
			{
				int shiftedX = MathUtils.Mod(j + x, size.x);
				int shiftedY = MathUtils.Mod(i + y, size.y);
				shifted[shiftedX, shiftedY] = cells[j, i];
			}
		}
		cells = shifted;
	}

	public int Count(Cell.Type type)
	{
		int count = 0;
		// Uses the array's own dimensions, so the grid must exist; null slots are skipped.
		int width = cells.GetLength(0);
		int length = cells.GetLength(1);
		for (int i = 0; i < width; i++)
		{
			for (int j = 0; j < length; j++)
			{
				Cell cell = cells[i, j];
				if (cell != null && cell.type == type)
				{
					count++;
				}
			}
		}
		return count;
	}

	public void SetAllProbabilities(float probability, Cell.Type forType)
	{
		int width = cells.GetLength(0);
		int length = cells.GetLength(1);
		for (int i = 0; i < width; i++)
		{
			for (int j = 0; j < length; j++)
			{
				Cell cell = cells[i, j];
				if (cell != null && cell.type == forType)
				{
					cell.probability = probability;
				}
			}
		}
	}

	public int CompareTo(BoardSectionV2 other)
	{
		// Higher weighting sorts first: weightings 2 and 1 put the 2 ahead. Equal weightings fall
		// back to ascending name, so both names and other must be non-null.
		int order = other.weighting.CompareTo(weighting);
		if (order == 0)
		{
			order = name.CompareTo(other.name);
		}
		return order;
	}

	public bool HasCellType(Cell.Type type)
	{
		// Returns on the first match and bounds its loops by size rather than by the array's
		// dimensions.
		for (int i = 0; i < size.y; i++)
		{
			for (int j = 0; j < size.x; j++)
			{
				Cell cell = cells[j, i];
				if (cell != null && cell.type == type)
				{
					return true;
				}
			}
		}
		return false;
	}
}
