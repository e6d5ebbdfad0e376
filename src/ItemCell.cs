/*
 * Cell preset to the Pickup type, with the default probability of 1.
 */
using System;

[Serializable]
public class ItemCell : Cell
{
	public ItemCell()
		: base(Type.Pickup)
	{
	}
}
