/*
 * Advances each particle's rotation by its angular velocity times the step length.
 */
using UnityEngine;

	public class ParticleForceSpin : ParticleForces.ParticleForce {

		public override void Apply(ref ParticleSystem.Particle particle, float time) {
			particle.rotation += particle.angularVelocity * time;
		}
	}
