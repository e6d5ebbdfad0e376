/*
 * Slows each particle's linear and angular velocity by a fraction equal to drag times the step
 * length.
 */
using UnityEngine;

	public class ParticleForceDrag : ParticleForces.ParticleForce {
		public float drag;
		public float angularDrag;

		public override void Apply(ref ParticleSystem.Particle particle, float time) {
			// With drag 2 and a step of 0.02, the particle loses 4% of its speed per step.
			particle.velocity -= particle.velocity * (drag * time);
			particle.angularVelocity -= particle.angularVelocity * (angularDrag * time);
		}
	}
