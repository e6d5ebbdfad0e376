/*
 * Cell preset to the Chest type, with the default probability of 1.
 */
using System;

[Serializable]
public class ChestCell : Cell
{
	public ChestCell()
		: base(Type.Chest)
	{
	}
}
