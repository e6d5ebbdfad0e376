/*
 * Moves the camera from its current pose to a CameraTarget it touches. The blend is driven by how
 * far the camera has advanced along z toward the target, not by time. On trigger entry the target
 * is detached and its collider disabled, any previous target is destroyed, and the current camera
 * pose and follow offset become the start of a new blend. The target's curves shape position,
 * rotation and follow offset over that progress.
 */
using UnityEngine;

public class MainSceneCamera : MonoBehaviour
{
    [SerializeField]
    Camera cam;

    [SerializeField]
    FollowMulti follow;

    float cameraLocalZ;

    Vector2 initialPosition;
    Quaternion initialRotation;
    float initialFollowOffset;
    float initialDistanceToTarget;

    CameraTarget target;

    float progressIn {
        get {
            // Progress is 0 at the starting distance and 1 at the target's z. For example, a start
            // of 20 with 5 left gives 0.75.
            return Mathf.InverseLerp(initialDistanceToTarget, 0.0f, distanceToTarget);
        }
    }

    float distanceToTarget {
        get {
            if(target == null) {
                return float.MaxValue;
            }

            float distance = target.transform.position.z - cam.transform.position.z;

            // The distance is clamped to 0 once the camera passes the target, which stops Update's
            // blend.
            return Mathf.Max(distance, 0.0f);
        }
    }

    void Awake()
    {
        initialPosition = cam.transform.position;
        initialRotation = cam.transform.rotation;
        initialFollowOffset = follow.offset.z;

        cameraLocalZ = cam.transform.localPosition.z;

        enabled = false;
    }

    void Update()
    {
        if(target == null) {
            return;
        }

        if(distanceToTarget > 0.0f) {

            cam.transform.position = Vector3.Lerp(initialPosition, target.transform.position, target.positionCurve.Evaluate(progressIn));
            // Z is reset to the local z captured in Awake; only the blended x and y are kept,
            // written as local coordinates.
            cam.transform.localPosition = new Vector3(cam.transform.position.x, cam.transform.position.y, cameraLocalZ);
            cam.transform.rotation = Quaternion.Lerp(initialRotation, target.transform.rotation, target.rotationCurve.Evaluate(progressIn));

            var offset = Vector3.zero;
            offset.z = Mathf.Lerp(initialFollowOffset, target.followOffset, target.followOffsetCurve.Evaluate(progressIn));
            follow.offset = offset;
        }
    }

    void OnTriggerEnter(Collider collider)
    {
        CameraTarget newTarget = collider.GetComponent<CameraTarget>();
        
        if(newTarget != null) {
            SetTarget(newTarget);
        }
    }

    void SetTarget(CameraTarget target)
    {
        target.GetComponent<Collider>().enabled = false;
        target.transform.parent = null;

        if(this.target != null) {
            Destroy(this.target.gameObject);
        }

        this.target = target;

        initialPosition = cam.transform.position;
        initialRotation = cam.transform.rotation;

        initialFollowOffset = follow.offset.z;

        // This must come after this.target is set, because distanceToTarget reads the new target.
        initialDistanceToTarget = distanceToTarget;
    }
}
