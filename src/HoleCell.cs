/*
 * Cell preset to the Hole type, with the default probability of 1.
 */
using System;

[Serializable]
public class HoleCell : Cell
{
	public HoleCell()
		: base(Type.Hole)
	{
	}
}
