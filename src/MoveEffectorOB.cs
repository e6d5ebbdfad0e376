/*
 * Mirrors the player across the board's centre column. The end index negates x and keeps the
 * intended row, and the world position is flipped across x = 0 and then adjusted by how much the
 * two colliders overlap.
 */
using UnityEngine;
using BelriNia;

public class MoveEffectorOB : MoveEffectorPiece
{
    public override Index2 GetEndIndex(Index2 startIndex, Index2 intendedEnd)
    {
        // For a start at x 1 and an intended end on row 5, the result is x -1 on row 5; a start on
        // column 0 stays on column 0.
        return new Index2(-startIndex.x, intendedEnd.y);
    }

    public override void MovePlayer(Index2 startIndex, Index2 intendedEnd, Tween currentMove)
    {
        if (player == null) return;
        player.ChangeMove(GetNewPosition(), GetEndIndex(startIndex, intendedEnd));
    }

    public override bool OnUnfinishedMove(Index2 startIndex, Index2 intendedEnd, Index2 desiredMove,
        Tween currentMove)
    {
        if (player == null) return true;
        // The effector on the mirrored cell is looked up before the tween stops; true is returned
        // only when there is none or no player.
        var moveEffector = player.GetMoveEffector(GetEndIndex(startIndex, intendedEnd));
        currentMove.Stop(false);
        var newMoveIndex = GetEndIndex(startIndex, intendedEnd);
        player.OccupySpace(newMoveIndex, true);
        if (moveEffector == null) return true;
        return false;
    }

    private Vector3 GetNewPosition()
    {
        SphereCollider playerCollider = player.GetComponent<SphereCollider>();
        SphereCollider slopeCollider = GetComponent<SphereCollider>();
        Vector3 newPosition = player.transform.position;
        // The mirrored x is pulled toward 0 by the overlap width along x: x 1.2 with overlap 0.3
        // becomes -0.9, and x -1.2 becomes 0.9.
        float intersectWidth = playerCollider.bounds.Intersection(slopeCollider.bounds).size.x;
        if (newPosition.x > 0)
        {
            newPosition.x = -newPosition.x + intersectWidth;
        }
        else
        {
            newPosition.x = -newPosition.x - intersectWidth;
        }
        return newPosition;
    }
}
