/*
 * Places this object one unit from its parent in the direction of the two input axes and ignores
 * stick input inside a dead zone.
 */
using UnityEngine;

public class JoystickPosition : MonoBehaviour
{
	public string horizontalAxis = "Horizontal";
	public string verticalAxis = "Vertical";

	void Update()
	{
		float axisX = Input.GetAxis(horizontalAxis);
		float axisY = Input.GetAxis(verticalAxis);
		
		// A sqrMagnitude of 0.1 is a magnitude of about 0.32; e.g. axes (0.3,0.3) give 0.18 and
		// place the object at about (0.71,0.71).
		if(new Vector2(axisX, axisY).sqrMagnitude >= 0.1f)
		{
			Vector2 direction = new Vector2(axisX, axisY).normalized;
			transform.position = transform.parent.position + new Vector3(direction.x, direction.y, transform.localPosition.z);
		}
		
	}
}
