/*
 * Slides the player a fixed number of cells from this piece's own cell, ignoring where the move
 * started or was meant to end.
 */
using UnityEngine;
using BelriNia;

public class MoveEffectorSlope : MoveEffectorPiece
{
    public Index2 moveAmount = default(Index2);
    public Transform view;

    public override Index2 GetEndIndex(Index2 startIndex, Index2 intendedEnd)
    {
        return index + moveAmount;
    }

    public override void MovePlayer(Index2 startIndex, Index2 intendedEnd, BelriNia.Tween currentMove)
    {
        // Any running tween is stopped first. The player is then moved to the end cell with zero
        // duration and turned to face moveEnd minus index, which equals moveAmount.
        if (currentMove != null)
        {
            currentMove.Stop(true);
        }
        Index2 moveEnd = GetEndIndex(startIndex, intendedEnd);
        player.MoveTo(moveEnd, 0f);
        player.SetMoveRotation(moveEnd - index);
    }

    public override bool OnUnfinishedMove(Index2 startIndex, Index2 intendedEnd, Index2 desiredMove, Tween currentMove)
    {
        // An unfinished move is simply completed, and false is returned.
        currentMove.Finish();
        return false;
    }
}
