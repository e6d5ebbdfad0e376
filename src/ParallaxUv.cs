/*
 * Scrolls this renderer's main texture offset in step with how far relativeTo has moved in x and y
 * since Start, which gives a parallax effect.
 */
using UnityEngine;

public class ParallaxUv : MonoBehaviour {

	public Transform relativeTo;
	public float amount = -0.1f;
	Vector2 startOffset;
	Vector2 startPosition;

	// Use this for initialization
	void Start () {
		startOffset = GetComponent<Renderer>().material.mainTextureOffset;
		startPosition = relativeTo.position;
	}
	
	// Update is called once per frame
	void Update () {
		// If the target moves 10 units right with amount -0.1, the offset shifts by -1 in u from
		// its starting value.
		Vector2 deltaMovement = new Vector2(relativeTo.position.x, relativeTo.position.y) - new Vector2(startPosition.x, startPosition.y);
		GetComponent<Renderer>().material.mainTextureOffset = deltaMovement * amount + startOffset;
	}
}
