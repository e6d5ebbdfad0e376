/*
 * Casts a circle of radius along a direction for distance against layerMask. Hits go into an array
 * allocated in Awake with maxHits slots. The direction is transform.right at call time, or, with
 * keepStartDirection, the value captured in Awake.
 */
using UnityEngine;

public class CircleCheck2d : MonoBehaviour
{
    public float radius = 1f;
    public float distance;
    public LayerMask layerMask;
    public int maxHits = 10;
    public bool keepStartDirection;

    protected RaycastHit2D[] hitInfo;
    private Vector3 startDirection;

    /// <summary>
    /// Slot 0 is meaningful only after a Check that returned at least one hit.
    /// </summary>
    public RaycastHit2D firstHit { get { return hitInfo[0]; } }

    public Vector2 end
    { get { return (Vector2)transform.position + direction * distance; } }

    private Vector2 direction
    {
        get
        {
            if (keepStartDirection)
                return startDirection;

            return transform.right;
        }
    }

    void Awake()
    {
        // Both keepStartDirection and maxHits are read only here, so changing them later has no
        // effect.
        if (keepStartDirection)
            startDirection = transform.right;

        hitInfo = new RaycastHit2D[maxHits];
    }

    /// <summary>
    /// Returns the number of hits, which is limited by the length of the array the caller passes
    /// in.
    /// </summary>
    public int Check(RaycastHit2D[] hitInfo)
    {
        return Physics2D.CircleCastNonAlloc(
           transform.position,
           radius,
           direction,
           hitInfo,
           distance,
           layerMask
       );
    }

    public int Check()
    {
        return Check(hitInfo);
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Vector3 start = transform.position;
        Gizmos.DrawRay(start, direction * distance);

        // Start sphere.
        Gizmos.DrawWireSphere(start, radius);

        // End sphere.
        Gizmos.DrawWireSphere(end, radius);
    }
}
