/*
 * A brush whose generated cell is always null, so painting with it clears the cell.
 */
using UnityEngine;

public class EraserCellBrush : CellBrush {

	public override Cell GenerateCell() {
		return null;
	}
}
