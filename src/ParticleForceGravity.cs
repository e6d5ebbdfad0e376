/*
 * Adds a constant vertical acceleration to each particle, scaled by the step length.
 */
using UnityEngine;

	public class ParticleForceGravity : ParticleForces.ParticleForce {
		public float accelerationY;
		public override void Apply(ref ParticleSystem.Particle particle, float time) {
			// The velocity is copied, changed and written back because the particle property
			// returns a struct.
			Vector3 velocity = particle.velocity;
			velocity.y += accelerationY * time;
			particle.velocity = velocity;
		}
	}
