/*
 * Trigger that reacts to Projectile and HomingProjectile colliders according to each one's
 * unbreakableInteraction. It also deletes any object carrying DestroyedByUnbreakable. The three
 * checks are independent, so one collider can match several.
 */
using UnityEngine;

public class Unbreakable : MonoBehaviour
{
	public enum UnbreakableInteraction
	{
		Destroy,
		Stick,
		None,
	}

	void OnTriggerEnter(Collider collider)
	{
		Projectile projectile = collider.GetComponent<Projectile>();
		if (projectile != null)
		{
			switch (projectile.unbreakableInteraction)
			{
				case UnbreakableInteraction.Destroy:
					// A Destroy-type Projectile that is also an Enemy is killed rather than simply
					// released.
					Enemy enemy = projectile.GetComponent<Enemy>();
					if (enemy != null)
					{
						Vector3 killedDirection = projectile.transform.forward;
						// Flips z and zeroes y: a forward of (0.5, 0.2, 1) becomes a killed
						// direction of (0.5, 0, -1).
						killedDirection.z = -killedDirection.z;
						killedDirection.y = 0;
						enemy.hasHealth.killedDirection = killedDirection;
						enemy.hasHealth.Kill();

						VoxelParticles enemyParticles = enemy.hasHealth.killedParticles;
						if (enemyParticles != null)
						{
							// Moves the first collision plane of the kill particles to y = 0,
							// keeping its x and z, so the debris collides there.
							Transform plane = enemyParticles.particles.collision.GetPlane(0);
							if (plane != null)
							{
								plane.transform.position = new Vector3(plane.position.x, 0, plane.position.z);
							}
						}
					}
					else { projectile.ReleaseAndDestroy(); }
					break;
				case UnbreakableInteraction.Stick:
					projectile.Stick();
					break;
				case UnbreakableInteraction.None:
					break;
			}
		}

		HomingProjectile homingProjectile = collider.GetComponent<HomingProjectile>();
		if (homingProjectile != null)
		{
			switch (homingProjectile.unbreakableInteraction)
			{
				case UnbreakableInteraction.Destroy:
					homingProjectile.ReleaseAndDestroy();
					break;
				case UnbreakableInteraction.Stick:
					homingProjectile.Stick();
					break;
				case UnbreakableInteraction.None:
					break;
			}
		}

		DestroyedByUnbreakable destroyedByUnbreakable = collider.GetComponent<DestroyedByUnbreakable>();
		if (destroyedByUnbreakable != null)
		{
			Destroy(destroyedByUnbreakable.gameObject);
		}
	}
}
