/*
 * Holds a follow offset and three curves as data, with no behavior.
 */
using UnityEngine;


public class CameraTarget : MonoBehaviour
{
	public float followOffset = 0;
    public AnimationCurve positionCurve;
	public AnimationCurve rotationCurve;
	public AnimationCurve followOffsetCurve;
}
