using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A GameBoard that can continue to Load sections infinitely.
/// </summary>
public class GameBoardInfinite : GameBoard
{
	private NumberRange range;
	
	/// <summary>
	/// Board row that cells[0] and rowLevels[0] stand for; rows are stored relative to it.
	/// </summary>
	int startRow;
	private List<Cell[]> cells;
	
	// Track the Level for a specific row in order to stay synced with the EnvironmentsV2 in GameBoardView
	private List<LevelV2> rowLevels;
	
	public GameBoardInfinite()
	{
	}
	
	protected override void Awake()
	{
		base.Awake();
		
		cells = new List<Cell[]>();
		rowLevels = new List<LevelV2>();
	}
	
	public override Cell this[int x, int y] 
	{
		get {
			// Valid rows run from startRow to startRow + cells.Count - 1; for example startRow 10
			// with 5 loaded rows covers 10..14.
			if (x < 0 || x >= width || y < startRow || y >= startRow + cells.Count || cellOverrides.Contains(new Index2(x, y)))
				return null;
			else
				return cells[y - startRow][x];
		}
	}

	public override LevelV2 GetLevelAtRow(int row)
	{
		int indexInRowLevels = row - startRow;
		if (indexInRowLevels < 0 || indexInRowLevels >= rowLevels.Count)
			return null;
		
		return rowLevels[indexInRowLevels];
	}
	
	public override void Clear()
	{
		cellOverrides.Clear();
		// startRow is left unchanged, so indexing after Clear still counts from the same first
		// row.
		cells.Clear();
		rowLevels.Clear();
	}

	/// <summary>
	/// Appends section.size.y rows after the ones already loaded, tagging each with level so the
	/// view can pick its environment.
	/// </summary>
	public void Load(LevelV2 level, BoardSectionV2 section, int offsetX = 0, bool ignoreProbabilities = false)
	{
		for (int y = 0; y < section.size.y; ++y)
		{
			// Keep track that this cell is part of this level
			rowLevels.Add(level);
			
			var cellRow = new Cell[width];
			
			// Columns beyond the board width are dropped; columns the section does not reach stay
			// null.
			for (int x = 0; x < section.size.x; ++x)
			{
				if (x >= width)
					break;
				
				// Wraps the section horizontally, so with size.x 5 and offsetX 2, column 4 reads
				// section column 1.
				int i = (x + offsetX) % section.size.x;
				var cell = section[i, y];
				
				// A cell with probability 0.3 appears on about 30% of loads unless probabilities
				// are ignored.
				if (cell != null && (ignoreProbabilities || Random.value <= cell.probability))
				{
					cellRow[x] = cell;
				}
			}
			
			cells.Add(cellRow);
		}
	}
}
