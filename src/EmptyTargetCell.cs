/*
 * Cell preset to the EmptyTarget type, with the default probability of 1.
 */
using System;

[Serializable]
public class EmptyTargetCell : Cell
{
	public EmptyTargetCell()
		: base(Type.EmptyTarget)
	{
	}
}
