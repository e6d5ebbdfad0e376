/*
 * Board piece that sends the player straight to its end tile and disables the collider there until
 * OnExit restores it.
 */
using UnityEngine;
using BelriNia;

public class ShopEntrance : MoveEffectorSlope
{
    private Collider moveToCollider;

	/// <summary>
	/// Stops any move in progress, then places the player on the end tile at once.
	/// </summary>
	public override void MovePlayer(Index2 startIndex, Index2 intendedEnd, Tween currentMove)
	{
		if (currentMove != null) {
			currentMove.Stop();
		}

		Index2 endIndex = GetEndIndex(startIndex, intendedEnd);

		MoveEffectorPiece moveEffector = player.GetMoveEffector(endIndex);
        if (moveEffector != null)
        {
            // The collider is remembered so that OnExit can turn it back on.
            moveToCollider = moveEffector.GetComponent<Collider>();
            moveToCollider.enabled = false;   
        }
		player.MoveTo(endIndex, 0f);

		board.AddOverride(index);

        
		gameObject.layer = LayerMask.NameToLayer("environment");
	}

    public void OnExit()
    {
        if (moveToCollider != null)
        {
            moveToCollider.enabled = true;
        }
    }
}
