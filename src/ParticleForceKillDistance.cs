/*
 * Shortens the lifetime of any particle at or beyond destroyDistance from the origin of its
 * position space to at most destroyLifetime. The static onParticleDestroy event fires on every
 * step the particle stays out there, not just once.
 */
using UnityEngine;

	public class ParticleForceKillDistance : ParticleForces.ParticleForce {
		public static event System.Action<ParticleForceKillDistance, ParticleSystem.Particle> onParticleDestroy;

	    public float destroyDistance;
		public float destroyLifetime;
		float destroyDistanceSqr;
	    
		/// <summary>
		/// The squared threshold is derived only here and in SetDestroyDistance. Changing the field
		/// directly at runtime leaves the old threshold in place.
		/// </summary>
		void Awake () {
			SetDestroyDistance(destroyDistance);
		}
	    
		public override void Apply(ref ParticleSystem.Particle particle, float time) {
			float sqrMagnitude = Vector3.SqrMagnitude(particle.position);
	        
			if(sqrMagnitude >= destroyDistanceSqr){
				particle.remainingLifetime = Mathf.Min(destroyLifetime, particle.remainingLifetime);

				if (onParticleDestroy != null) {
					onParticleDestroy(this, particle);
				}
			}
		}

	    public void SetDestroyDistance(float destroyDistance) {
	        this.destroyDistance = destroyDistance;
	        this.destroyDistanceSqr = destroyDistance * destroyDistance;
	    }
	}
