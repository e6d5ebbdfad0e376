/*
 * Board with no cells and no row levels, so GameBoardView.FillRows stops at once; Clear does
 * nothing.
 */
using UnityEngine;

public class GameBoardEmpty : GameBoard
{
	
	public GameBoardEmpty()
	{
	}

	public override Cell this[int x, int y] 
	{
		get {
			return null;
		}
	}

	public override LevelV2 GetLevelAtRow(int row)
	{
		return null;
	}

	public override void Clear()
	{
	}
}
