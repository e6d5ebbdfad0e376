/*
 * Cell preset to the DebuffEnemy type, with the default probability of 1.
 */
using System;

[Serializable]
public class DebuffEnemyCell : Cell
{
	public DebuffEnemyCell()
		: base(Type.DebuffEnemy)
	{
	}
}
