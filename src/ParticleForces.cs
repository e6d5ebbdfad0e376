/*
 * Drives custom per-particle forces. Each FixedUpdate copies up to bufferSize live particles out
 * of the ParticleSystem, runs every enabled ParticleForce on each one in array order, and writes
 * them back. Order matters, because each force sees the changes made by the forces before it.
 */
using UnityEngine;

public class ParticleForces : MonoBehaviour {
	public int bufferSize = 1000;
	public float randomIgnoreAmount = 0;
	
	ParticleSystem.Particle[] particleBuffer;
	public ParticleForce[] forces;

	ParticleSystem particles;

	void Start() {
		particleBuffer = new ParticleSystem.Particle[bufferSize];
		particles = GetComponent<ParticleSystem>();
	}

	/// <summary>
	/// The buffer is allocated once in Start, so the system's particles are read into it without
	/// allocating each step.
	/// </summary>
	void FixedUpdate() {
		int count = particles.GetParticles(particleBuffer);

		for (int i = 0; i < count; i++) {
			// Each particle is skipped with roughly this probability on each step, so 0.3 leaves
			// about 30% untouched.
			if(Random.value <= randomIgnoreAmount){
				continue;
			}

			for(int j = 0; j < forces.Length; j++) {
				if(forces[j].enabled) {
					// Inside FixedUpdate, Time.deltaTime returns the fixed timestep.
					forces[j].Apply(ref particleBuffer[i], Time.deltaTime);
				}
			}
		}

		particles.SetParticles(particleBuffer, count);
	}

	/// <summary>
	/// Base class for the forces. Apply changes the particle in place through ref, and time is the
	/// step length in seconds.
	/// </summary>
	public abstract class ParticleForce : MonoBehaviour {
		public abstract void Apply(ref ParticleSystem.Particle particle, float time);
	}
}
