/*
 * Cell preset to the Trap type, with the default probability of 1.
 */
using System;

[Serializable]
public class TrapCell : Cell
{
	public TrapCell()
		: base(Type.Trap)
	{
	}
}
