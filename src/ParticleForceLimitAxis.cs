/*
 * Pins particles to a plane by fixing one coordinate and zeroing the velocity on that axis. With
 * local set, the coordinate is fixed at 0. Otherwise it is fixed at the ParticleSystem's world
 * position on that axis.
 */
using UnityEngine;

	public class ParticleForceLimitAxis : ParticleForces.ParticleForce {
		public enum Axis {
			Z, Y, X
		};

		public Axis axis;
		public bool local;

		public override void Apply(ref ParticleSystem.Particle particle, float time) {
			Vector3 newPosition = particle.position;
			Vector3 newV = particle.velocity;

			if (axis == Axis.Z) {
				newPosition.z = local ? 0 : GetComponent<ParticleSystem>().transform.position.z;          
				newV.z = 0;
			} else if (axis == Axis.Y) {
				newPosition.y = local ? 0 : GetComponent<ParticleSystem>().transform.position.y;          
				newV.y = 0;
			} else {
				newPosition.x = local ? 0 : GetComponent<ParticleSystem>().transform.position.x;            
				newV.x = 0;
			}

			particle.position = newPosition;
			particle.velocity = newV;
		}
	}
