/*
 * Editor brush for slope cells that shows a cell's direction as four toggles and reads the chosen
 * direction back when generating a cell.
 */
using UnityEngine;
using UnityEngine.UI;

public class SlopeBrush : CellBrush
{
    [SerializeField] Toggle left;
    [SerializeField] Toggle right;
    [SerializeField] Toggle forward;
    [SerializeField] Toggle back;

    public override void SetValues(Cell fromCell)
    {
        if(fromCell == null)
            return;
        
        base.SetValues(fromCell);
        var slope = (SlopeCell)fromCell;
        // All four are cleared first so only the toggle matching the cell's direction stays on.
        left.isOn = false;
        right.isOn = false;
        forward.isOn = false;
        back.isOn = false;

        switch(slope.direction)
        {
            case SlopeCell.Direction.Left:
                left.isOn = true;
                break;
            case SlopeCell.Direction.Right:
                right.isOn = true;
                break;
            case SlopeCell.Direction.Forward:
                forward.isOn = true;
                break;
            case SlopeCell.Direction.Back:
                back.isOn = true;
                break;
        }
    }
    public override Cell GenerateCell()
    {
        var slope = (SlopeCell)base.GenerateCell();
        // Toggles are checked in the order left, right, forward, back, so the first one on wins;
        // with none on, the direction the base brush produced is kept.
        if(left.isOn)
            slope.direction = SlopeCell.Direction.Left;
        else if(right.isOn)
            slope.direction = SlopeCell.Direction.Right;
        else if(forward.isOn)
            slope.direction = SlopeCell.Direction.Forward;
        else if(back.isOn)
            slope.direction = SlopeCell.Direction.Back;

        return slope;
    }
}
