/*
 * Casts a 3D physics ray from this object for distance on layerMask. The ray follows the object's
 * current right axis, or the right axis captured at Awake when keepStartDirection is set. Check()
 * stores the hit in the protected field for subclasses, while Check(out) hands it to the caller.
 */
using UnityEngine;

public class RayCheck : MonoBehaviour {
	public float distance = 1;
	public LayerMask layerMask;
	public bool keepStartDirection;
	protected RaycastHit hitInfo;
	Vector3 startDirection;

	/// <summary>
	/// This is the point where the ray would end if it hit nothing.
	/// </summary>
	public Vector3 end{
		get { return transform.position + direction * distance; }
	}

	Vector3 direction{
		get {
			if( keepStartDirection ){
				return startDirection;
			}else{
				return transform.right;
			}
		}
	}

	// Use this for initialization
	void Awake () {
		// The start direction is captured only once, here.
		if(keepStartDirection){
			startDirection = transform.right;
		}
	}

	public bool Check (out RaycastHit hitInfo) {
		return Physics.Raycast(transform.position, direction, out hitInfo, distance, layerMask);
	}

	/// <summary>
	/// The parameterless overload fills the protected hitInfo field.
	/// </summary>
	public bool Check () {
		return Check(out hitInfo);
	}

	void OnDrawGizmosSelected () {
		Gizmos.color = Color.red;
		Vector3 start = transform.position;
		Gizmos.DrawRay(start, direction * distance);
	}
}
