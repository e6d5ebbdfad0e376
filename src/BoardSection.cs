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
	/// Sections are always three lanes wide when created.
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
			// Reads outside the grid return null, the same as an empty cell.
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
			// Writes outside the grid are ignored without error.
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
		// Resizing keeps the overlapping region; cells outside the new size are dropped and new
		// ones start null.
		if (cells != null)
		{
			Cell[,] array = new Cell[size.x, size.y];
			int length2 = Mathf.Min(array.GetLength(0), cells.GetLength(0));
			int length3 = Mathf.Min(array.GetLength(1), cells.GetLength(1));
			for (int i = 0; i < length3; i++)
			{
				for (int j = 0; j < length2; j++)
				{
					array[j, i] = cells[j, i];
				}
			}
			cells = array;
		}
		else
		{
			cells = new Cell[size.x, size.y];
		}
	}

	public void Shift(int x, int y)
	{
		// Shifting wraps around: in a 3-wide section, shifting by 1 moves lane 2 to lane 0.
		Cell[,] array = new Cell[size.x, size.y];
		for (int i = 0; i < size.y; i++)
		{
			for (int j = 0; j < size.x; j++)
			{
				int x2 = MathUtils.Mod(j + x, size.x);
				int y2 = MathUtils.Mod(i + y, size.y);
				array[x2, y2] = cells[j, i];
			}
		}
		cells = array;
	}

	public int Count(Cell.Type type)
	{
		int num = 0;
		// Count and SetAllProbabilities need a grid; after Clear they throw.
		Cell[,] array = cells;
		int length = array.GetLength(0);
		int length2 = array.GetLength(1);
		for (int i = 0; i < length; i++)
		{
			for (int j = 0; j < length2; j++)
			{
				Cell cell = array[i, j];
				if (cell != null && cell.type == type)
				{
					num++;
				}
			}
		}
		return num;
	}

	public void SetAllProbabilities(float probability, Cell.Type forType)
	{
		Cell[,] array = cells;
		int length = array.GetLength(0);
		int length2 = array.GetLength(1);
		for (int i = 0; i < length; i++)
		{
			for (int j = 0; j < length2; j++)
			{
				Cell cell = array[i, j];
				if (cell != null && cell.type == forType)
				{
					cell.probability = probability;
				}
			}
		}
	}
}
