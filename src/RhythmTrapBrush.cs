/*
 * Editor brush for rhythm trap cells that copies each beat flag into the matching toggle, and back
 * when a cell is generated; toggles needs at least as many entries as onBeats.
 */
using UnityEngine;
using UnityEngine.UI;

public class RhythmTrapBrush : CellBrush
{
    [SerializeField] Toggle[] toggles;

    public override void SetValues(Cell fromCell)
    {
        if(fromCell == null)
            return;
        
        base.SetValues(fromCell);
        var rhythmTrap = (RhythmTrapCell)fromCell;
        for(int i = 0; i < rhythmTrap.onBeats.Length; i++)
            toggles[i].isOn = rhythmTrap.onBeats[i];
    }
    public override Cell GenerateCell()
    {
        var rhythmTrap = (RhythmTrapCell)base.GenerateCell();
        for(int i = 0; i < rhythmTrap.onBeats.Length; i++)
            rhythmTrap.onBeats[i] = toggles[i].isOn;
        return rhythmTrap;
    }
}
