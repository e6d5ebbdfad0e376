/*
 * After the base setup, if the mirrorable part got a negative X scale, its particle systems are
 * moved under the row and reset to unit scale so they stop inheriting the mirroring.
 */
using UnityEngine;

public class CastleEnvironmentRow : EnvironmentRow
{
	public override void Initialize(Vector3 position, Transform parent)
	{
		base.Initialize(position, parent);
		if (mirrorable.localScale.x == -1f)
		{
			ParticleSystem[] particleSystems = mirrorable.GetComponentsInChildren<ParticleSystem>();
			for (int i = 0; i < particleSystems.Length; i++)
			{
				particleSystems[i].transform.parent = transform;
				particleSystems[i].transform.localScale = Vector3.one;
			}
		}
	}
}
