/*
 * Holds a rectangular grid of Cell objects indexed [x, y], with x across the width and y along the
 * length, plus a name, rarity and difficulty. The constructor fixes the width at 3 and allocates
 * through SetSize. The indexers check bounds against size, returning null or ignoring writes
 * outside it. SetSize, Shift and Clear replace the array, while Count and SetAllProbabilities scan
 * it in place.
 */
using UnityEngine;

[System.Serializable]
public class BoardSection
{
	private Cell[,] cells;

	public string name
	{
		get;
		set;
	}

	public float rarity
	{
		get;
		set;
	}

	public Index2 size
	{
		get;
		set;
	}

	public int difficulty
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
	/// Sections start three cells wide with the given length (default 4) and canShiftX on; SetSize
	/// allocates an empty grid here because cells is still null.
	/// </summary>
	public BoardSection(string name, int length = 4)
	{
		this.name = name;
		canShiftX = true;
		SetSize(3, length);
	}

	public Cell[,] GetCells()
	{
		return cells;
	}

	public Cell this[int x, int y]
	{
		get
		{
			// Out-of-range reads return null instead of throwing, but in-range reads still need
			// the array that Clear removes.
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
		// Keeps the overlapping block from index 0: resizing 3x4 to 3x6 copies all twelve cells
		// and leaves the two new rows null, while 3x4 to 2x4 discards column 2.
		if (cells != null)
		{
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
		// MathUtils.Mod against the width and the length.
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
		// Walks the array's own dimensions, so the grid must exist (not after Clear); null slots
		// are skipped.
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
				// Only cells already of forType change; null slots and cells of other types keep
				// their probability.
				if (cell != null && cell.type == forType)
				{
					cell.probability = probability;
				}
			}
		}
	}
}
