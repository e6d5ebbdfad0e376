/*
 * Each physics step, caps a non-kinematic Rigidbody's speed at maxVelocity while keeping its
 * direction.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class ClampVelocity : MonoBehaviour 
{
    public float maxVelocity;
    private Rigidbody body;

	void Awake () 
    {
        body = GetComponent<Rigidbody>();
    }

    void FixedUpdate()
    {
        if (body.isKinematic)
            return;

        if (body.velocity.magnitude > maxVelocity)
            body.velocity = Vector3.ClampMagnitude(body.velocity, maxVelocity);
    }
}
