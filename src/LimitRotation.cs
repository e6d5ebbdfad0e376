/*
 * Clamps the chosen local Euler angles into their min–max ranges in LateUpdate each frame, in edit
 * mode too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LimitRotation : MonoBehaviour
{
    public Vector3 min;
    public Vector3 max;
	public bool limitX, limitY, limitZ;

    void LateUpdate() 
	{
		Limit();
    }

	public void Limit()
	{
		Vector3 euler = transform.localEulerAngles;
		if (limitX)
			euler.x = ClampAngle(euler.x, min.x, max.x);
		if (limitY)
			euler.y = ClampAngle(euler.y, min.y, max.y);
		if (limitZ)
			euler.z = ClampAngle(euler.z, min.z, max.z);
		transform.localEulerAngles = euler;
	}

    public static float ClampAngle(float angle, float min, float max) 
	{
		// The angle is clamped after % 360 with no wrap to negative values, e.g. 45 with a range
		// of 0–30 gives 30.
		return Mathf.Clamp(angle % 360f, min, max);
	}
}
