/*
 * Cell preset to the HexerEnemy type, with the default probability of 1.
 */
using System;

[Serializable]
public class HexerCell : Cell
{
	public HexerCell()
		: base(Type.HexerEnemy)
	{
	}
}
