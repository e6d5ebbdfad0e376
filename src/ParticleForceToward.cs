/*
 * Pulls particles toward target with a strength that depends on distance. It can also damp their
 * velocity and shorten the lifetime of particles that come within destroyDistance. Start
 * precomputes the squared thresholds, and for a fixed target it caches the target position once; a
 * moving target is re-read for every particle. Particles can be skipped by random seed, by radius
 * or by remaining lifetime before any force is applied.
 */
using UnityEngine;

	public class ParticleForceToward : ParticleForces.ParticleForce {
		public System.Action<ParticleSystem.Particle> onParticleDestroy;

		Vector3 targetPosition;
		public Transform target;

		public float force;
		public bool invertDistanceExponent = true;
		public float distanceExponent = 0.5f;
		public float damping;
		public float maxVelocityDelta = 1;
		public float destroyDistance;
		public float destroyLifetime;

		public bool local = false;
		public float onlyWithinRadius = 0;
		float destroyDistanceSqr;
		float onlyWithinRadiusSqr;

		public bool movingTarget = true;
		//this can be used to filter certain particles out so they're unaffected
		public float filterByRandom = 0;

		public float onlyWithinLifetime = float.PositiveInfinity;

		void Start() {
			if (!movingTarget) {
				UpdateTargetPosition();
			}

			destroyDistanceSqr = Mathf.Pow(destroyDistance, 2);
			onlyWithinRadiusSqr = Mathf.Pow(onlyWithinRadius, 2);
		}

		public override void Apply(ref ParticleSystem.Particle particle, float time) {
			// randomSeed spans the full uint range, so filterByRandom 0.25 skips particles whose
			// seed falls in the lowest quarter. The same particles are skipped on every step.
			if(particle.randomSeed < filterByRandom * 0xFFFFFFFFu){
				return;
			}
			if (movingTarget) {
				UpdateTargetPosition();
			}

			float sqrMagnitude = Vector3.SqrMagnitude(particle.position - targetPosition);

			//filtered by radius or lifetime
			bool filtered = onlyWithinRadiusSqr > 0 && sqrMagnitude > onlyWithinRadiusSqr;
			// With the default infinity no particle is filtered by lifetime, and onlyWithinRadius
			// 0 turns off the radius filter.
			filtered |= particle.remainingLifetime > onlyWithinLifetime;

			if(filtered){
				return;
			}

			// The lifetime is only capped here, so the particle still receives the pull on this
			// step. The callback fires on every step it stays inside.
			if(sqrMagnitude < destroyDistanceSqr){
				particle.remainingLifetime = Mathf.Min(destroyLifetime, particle.remainingLifetime);

				if(onParticleDestroy != null){
					onParticleDestroy(particle);
				}
			}

			// Damping is applied before the attraction is added.
			particle.velocity -= particle.velocity * (damping * time);
			Vector3 direction = particle.position - targetPosition;

			Vector3 velocityDelta ;
			
			if(invertDistanceExponent){
				// In the inverted form the pull has magnitude d / d^(2e). With e 0.5 that is a
				// constant pull of force*time, and with e 1 it falls off as 1/d. The non-inverted
				// form grows as d^(1+2e).
				velocityDelta = (-direction) * (1f/Mathf.Pow(sqrMagnitude, distanceExponent)) * force * time;
			}else{
				velocityDelta = (-direction) * Mathf.Pow(sqrMagnitude, distanceExponent) * force * time;
			}

			//clamp so we don't exceed a maximum velocity change
			velocityDelta = Vector3.ClampMagnitude(velocityDelta, maxVelocityDelta);
			// ClampMagnitude keeps the direction, so a change of length 3 with a maximum of 1
			// becomes length 1.
			particle.velocity += velocityDelta;
		}


		/// <summary>
		/// Local mode expresses the target in this transform's space, to match particles compared
		/// in that space.
		/// </summary>
		void UpdateTargetPosition () {
			if (local) {
				targetPosition = transform.InverseTransformPoint(target.position);
			} else {
				targetPosition = target.position;	
			}
		}
	}
