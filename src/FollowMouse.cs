/*
 * Moves this object to the world point under the mouse cursor each frame, keeping its current
 * depth in front of the main camera; followX or followY set to false holds that axis where it was.
 */
using UnityEngine;

public class FollowMouse : MonoBehaviour
{
	private Camera cam;
	public bool followX = true;
	public bool followY = true;

	void Awake()
	{
		cam = Camera.main;
	}

	// Update is called once per frame
	void Update ()
	{
		Vector2 mousePosition = Input.mousePosition;
		
		Vector3 vPos = cam.transform.InverseTransformPoint(transform.position);

		Vector3 position = cam.ScreenToWorldPoint(new Vector3(mousePosition.x, mousePosition.y, vPos.z));
		if (!followX) position.x = transform.position.x;
		if (!followY) position.y = transform.position.y;
		transform.position = position;
	}
}
