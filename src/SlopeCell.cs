/*
 * Slope cell whose direction sets the spawned slope piece's push and view rotation.
 */
using System;
using UnityEngine;

[Serializable]
public class SlopeCell : Cell
{
	public enum Direction
	{
		Left,
		Right,
		Forward,
		Back
	}

	public Direction direction
	{
		get;
		set;
	}

	public SlopeCell()
		: base(Type.Slope)
	{
	}

	public override void AdjustPiece(Piece piece)
	{
		// The piece must carry a MoveEffectorSlope. Left and Right push one column with Y
		// rotations of 0 and 180; Forward and Back push one row with rotations of 90 and -90.
		MoveEffectorSlope slope = piece.GetComponent<MoveEffectorSlope>();
		switch (direction)
		{
		case Direction.Left:
			slope.moveAmount = new Index2(-1, 0);
			slope.view.localEulerAngles = Vector3.zero;
			break;
		case Direction.Right:
			slope.moveAmount = new Index2(1, 0);
			slope.view.localEulerAngles = new Vector3(0f, 180f, 0f);
			break;
		case Direction.Forward:
			slope.moveAmount = new Index2(0, 1);
			slope.view.localEulerAngles = new Vector3(0f, 90f, 0f);
			break;
		case Direction.Back:
			slope.moveAmount = new Index2(0, -1);
			slope.view.localEulerAngles = new Vector3(0f, -90f, 0f);
			break;
		}
	}
}
