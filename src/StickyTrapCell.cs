/*
 * Cell preset to the StickyTrap type, with the default probability of 1.
 */
using System;

[Serializable]
public class StickyTrapCell : Cell
{
	public StickyTrapCell()
		: base(Type.StickyTrap)
	{
	}
}
