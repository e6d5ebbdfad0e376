/*
 * Cell preset to the Coin type, with the default probability of 1.
 */
using System;

[Serializable]
public class CoinCell : Cell
{
	public CoinCell()
		: base(Type.Coin)
	{
	}
}
