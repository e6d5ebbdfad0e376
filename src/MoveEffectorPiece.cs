/*
 * Contract for pieces that redirect the player's move: they choose the end cell, take over a move
 * in progress, and handle an unfinished move by returning a flag to the caller.
 */
using BelriNia;

public abstract class MoveEffectorPiece : Piece
{
    public abstract void MovePlayer(Index2 startIndex, Index2 intendedEnd, Tween currentMove);
    public abstract bool OnUnfinishedMove(Index2 startIndex, Index2 intendedEnd, Index2 desiredMove, Tween currentMove);
    public abstract Index2 GetEndIndex(Index2 startIndex, Index2 intendedEnd);
}
