/*
 * Sets the local scale once at start, using a single random factor so all axes interpolate
 * together between minScale and maxScale.
 */
using UnityEngine;

public class RandomScale : MonoBehaviour {
	public Vector3 minScale;
	public Vector3 maxScale;

	void Start(){
		transform.localScale = Vector3.Lerp(minScale, maxScale, Random.value);
	}
}
