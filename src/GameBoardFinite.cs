using UnityEngine;

/// <summary>
/// A GameBoard that fits the length of a Level.
/// </summary>
public class GameBoardFinite : GameBoard
{
	/// <summary>
	/// Row count of the board; cells and environmentLevels are sized from it in Awake, so set it
	/// before Awake runs.
	/// </summary>
	public int length;
	
	private Cell[,] cells;
	
	// Track the Level for a specific row in order to stay synced with the EnvironmentsV2 in GameBoardView
	private LevelV2[] environmentLevels;
	
	public GameBoardFinite()
	{
	}
	
	protected override void Awake()
	{
		base.Awake();
		
		cells = new Cell[width, length];
		environmentLevels = new LevelV2[length];
	}
	
	public override Cell this[int x, int y] 
	{
		get {
			// Out-of-range coordinates and overridden cells both read as empty, so callers never
			// index past the array.
			if (x < 0 || x >= width || y < 0 || y >= length || cellOverrides.Contains(new Index2(x, y)))
				return null;
			else
				return cells[x, y];
		}
	}
	
	public override LevelV2 GetLevelAtRow(int row)
	{
		// Like the infinite board, a row outside the board has no level, so the view stops
		// filling there.
		return row < 0 || row >= environmentLevels.Length ? null : environmentLevels[row];
	}
	
	public override void Clear()
	{
		cellOverrides.Clear();
		
		// Reallocates only when length changed since Awake; otherwise the existing array is reused
		// and nulled.
		if (length != cells.GetLength(1))
			cells = new Cell[width, length];
		
		for (int y = 0; y < length; ++y)
			for (int x = 0; x < width; ++x)
				cells[x, y] = null;
	}
	
	public void Load(BoardSectionV2[] sections, int startRow)
	{
		int currentRow = startRow;
		
		// Each section returns the next free row, so sections are laid end to end in array order.
		foreach (var section in sections)
			currentRow = Load(section, currentRow);
	}

	/// <summary>
	/// Always reports one row consumed, regardless of section size.
	/// </summary>
	public int Load(BoardSectionV2 section, int startRow, int offsetX = 0, bool ignoreProbabilities = false)
	{
		return 1;
	}
}
