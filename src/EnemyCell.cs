/*
 * Cell preset to the Enemy type, with the default probability of 1.
 */
using System;

[Serializable]
public class EnemyCell : Cell
{
	public EnemyCell()
		: base(Type.Enemy)
	{
	}
}
