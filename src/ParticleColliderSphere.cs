/*
 * Particle force that treats target as a sphere whose radius is the target's local x scale. Apply
 * compares squared distances to avoid a square root. A particle inside the sphere is killed if
 * destroyOnCollision is set, and it is reported through onParticleCollision.
 */
using UnityEngine;

	public class ParticleColliderSphere : ParticleForces.ParticleForce {
		public event System.Action<ParticleColliderSphere, ParticleSystem.Particle> onParticleCollision;
		public Transform target;
		public Vector3 offset;

		public bool destroyOnCollision = true;
		float destroyDistanceSqr = 1;

		void Update() {
			// The radius is localScale.x, so a scale of 2 gives a squared radius of 4.
			destroyDistanceSqr = target.localScale.x * target.localScale.x;
		}

		public override void Apply(ref ParticleSystem.Particle particle, float time) {
			// While the target is inactive, no collisions are checked.
			if (!target.gameObject.activeInHierarchy) {
				return;
			}

			float sqrMagnitude = Vector3.SqrMagnitude(particle.position - (target.position + offset));
			
			if(sqrMagnitude <= destroyDistanceSqr){
				OnParticleForceCollision(ref particle);
			}
		}

		/// <summary>
		/// Subclasses can override this. The event receives a copy of the particle struct, taken
		/// after its lifetime has been zeroed.
		/// </summary>
		protected virtual void OnParticleForceCollision(ref ParticleSystem.Particle particle) {
			if (destroyOnCollision) {
				particle.remainingLifetime = 0;
			}

			if (onParticleCollision != null) {
				onParticleCollision(this, particle);
			}
		}
	}
