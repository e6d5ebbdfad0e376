/// <summary>
/// Redirects a move at a wall. For X, the x step continues and the y step is mirrored around the
/// wall's index. For Z, y travel past the intended end repeats; for example, start 2 and intended 3
/// give 4.
/// </summary>
public class MoveEffectorWall: MoveEffectorSlope
{
    public enum Direction {
        X,
        Z
    }

    public Direction direction;

    public override Index2 GetEndIndex(Index2 startIndex, Index2 intendedEnd)
    {

        switch(direction) {

            case Direction.X:
                return new Index2(index.x + player.currentMoveDelta.x, index.y - player.currentMoveDelta.y);

            case Direction.Z:

                int move = (intendedEnd.y - startIndex.y);
                return new Index2(startIndex.x, intendedEnd.y + move);

        }

        return startIndex;
    }
}
