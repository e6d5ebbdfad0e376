/*
 * Cell preset to the ProjectileEnemy type, with the default probability of 1.
 */
using System;

[Serializable]
public class ProjectileEnemyCell : Cell
{
	public ProjectileEnemyCell()
		: base(Type.ProjectileEnemy)
	{
	}
}
