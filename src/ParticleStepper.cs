/*
 * Steps the attached ParticleSystem through Simulate, children included and without restarting. It
 * never reports itself complete.
 */
using UnityEngine;

public class ParticleStepper : MonoBehaviour, Steppable {
	
	
	public bool dontRemoveOnLoad { get; set; }
	
	
	public void Step(float time) {
		GetComponent<ParticleSystem>().Simulate(time, true, false);
	}
	
	
	public bool IsComplete() {
		return false;
	}
}
