/*
 * Turns each particle so its rotation follows its velocity, plus a fixed offset in degrees.
 */
using UnityEngine;

public class ParticleFaceDirection : ParticleForces.ParticleForce {
	public float offset;

	public override void Apply(ref ParticleSystem.Particle particle, float time) {
		// Atan2(x, y) measures the angle from +Y toward +X, so velocity (1,0) gives 90 degrees.
		float angle = Mathf.Atan2(particle.velocity.x, particle.velocity.y) * Mathf.Rad2Deg;
		particle.rotation = angle + offset;
	}
}
