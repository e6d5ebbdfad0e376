/*
 * A trap that holds the player in place: the end cell is the player's current cell, any move is
 * finished at once, and a stuck debuff is applied if the player has none.
 */
using UnityEngine;
using BelriNia;

public class StickyTrap : MoveEffectorPiece
{
    [SerializeField]
    private StuckDebuff debuff;

    public override Index2 GetEndIndex(Index2 startIndex, Index2 intendedEnd)
    {
        // Both arguments are ignored.
        return player.index;
    }

    public override bool OnUnfinishedMove(Index2 startIndex, Index2 intendedEnd, Index2 desiredMove, Tween currentMove)
    {
        currentMove.Finish();
        if (player != null && player.HasBuff<StuckDebuff>() == null)
        {
            StuckDebuff debuff = Instantiate(this.debuff);
            player.UseBuff(debuff);
            // When an unfinished move ends here, the new debuff starts at progress 0.2.
            debuff.SetProgress(0.2f);
        }
        return false;
    }

    public override void MovePlayer(Index2 startIndex, Index2 intendedEnd, Tween currentMove)
    {
        currentMove.Finish();
        if (player != null && player.HasBuff<StuckDebuff>() == null)
        {
            player.UseBuff(Instantiate(debuff));
        }
    }

}
