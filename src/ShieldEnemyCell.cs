/*
 * Cell preset to the ShieldEnemy type, with the default probability of 1.
 */
using System;

[Serializable]
public class ShieldEnemyCell : Cell
{
	public ShieldEnemyCell()
		: base(Type.ShieldEnemy)
	{
	}
}
