/*
 * Removes all live particles from this object's ParticleSystem whenever this component is
 * disabled.
 */
using UnityEngine;

public class ParticleClearOnDisable : MonoBehaviour {
	void OnDisable(){
		GetComponent<ParticleSystem>().Clear();
	}
}
