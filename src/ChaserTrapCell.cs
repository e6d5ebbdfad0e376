/*
 * Cell preset to the ChaserTrap type, with the default probability of 1.
 */
using System;

[Serializable]
public class ChaserTrapCell : Cell
{
	public ChaserTrapCell()
		: base(Type.ChaserTrap)
	{
	}
}
