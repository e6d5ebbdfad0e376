/*
 * Each physics step, caps a non-kinematic Rigidbody2D's speed at maxVelocity while keeping its
 * direction.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class ClampVelocity2d : MonoBehaviour 
{
    public float maxVelocity;
    private Rigidbody2D body;

	void Awake () 
    {
        body = GetComponent<Rigidbody2D>();
    }

    void FixedUpdate()
    {
        if (body.isKinematic)
            return;

        if (body.velocity.magnitude > maxVelocity)
            body.velocity = Vector2.ClampMagnitude(body.velocity, maxVelocity);
    }
}
