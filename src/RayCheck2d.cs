/*
 * Casts a 2D ray from this object along its right axis, or the right axis captured at Awake,
 * without allocating. Hits are written into an array, and the number of hits is returned. Check()
 * uses a buffer of maxHits created in Awake, while Check(array) fills the caller's array.
 */
using UnityEngine;

public class RayCheck2d : MonoBehaviour {
	public float distance = 1;
	public LayerMask layerMask;
	public bool keepStartDirection;
	public int maxHits = 10;
	protected RaycastHit2D[] hitInfo;
	Vector3 startDirection;

	public RaycastHit2D firstHit{
		// Slot 0 holds a real hit only after a Check call has returned more than 0.
		get { return hitInfo[0]; }
	}

	public Vector2 end{
		get { return (Vector2)transform.position + direction * distance; }
	}

	Vector2 direction{
		get {
			if( keepStartDirection ){
				return (Vector2)startDirection;
			}else{
				return (Vector2)transform.right;
			}
		}
	}

	// Use this for initialization
	void Awake () {
		if(keepStartDirection){
			startDirection = transform.right;
		}

		// maxHits is read only here, and hits beyond the buffer size are dropped.
		hitInfo = new RaycastHit2D[maxHits];
	}

	/// <summary>
	/// The z component of the position and direction is dropped by the Vector2 casts.
	/// </summary>
	public int Check (RaycastHit2D[] hitInfo) {
		return Physics2D.RaycastNonAlloc((Vector2)transform.position, direction, hitInfo, distance, layerMask);
	}

	public int Check () {
		return Check(hitInfo);
	}

	void OnDrawGizmosSelected () {
		Gizmos.color = Color.red;
		Vector3 start = transform.position;
		Gizmos.DrawRay(start, (Vector3)(direction * distance));
	}
}
