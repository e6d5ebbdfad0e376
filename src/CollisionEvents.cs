/*
 * Forwards this object's trigger and collision messages to public delegate fields, so other code
 * can react without a MonoBehaviour of its own. Each delegate is invoked only when it is not null.
 */
using System;
using UnityEngine;

public class CollisionEvents : MonoBehaviour
{
    /// <summary>
    /// These are plain fields, not events, so assigning one with = replaces any handlers already
    /// attached.
    /// </summary>
    public Action<Collider> onTriggerEnter;
    public Action<Collider> onTriggerStay;
    public Action<Collider> onTriggerExit;

    public Action<Collision> onCollisionEnter;
    public Action<Collision> onCollisionStay;
    public Action<Collision> onCollisionExit;

    void OnTriggerEnter(Collider collider)
    {
        if (onTriggerEnter != null)
            onTriggerEnter(collider);
    }

    void OnTriggerStay(Collider collider)
    {
        if (onTriggerStay != null)
            onTriggerStay(collider);
    }

    void OnTriggerExit(Collider collider)
    {
        if (onTriggerExit != null)
            onTriggerExit(collider);
    }

    void OnCollisionEnter(Collision collision)
    {
        if (onCollisionEnter != null)
            onCollisionEnter(collision);
    }

    void OnCollisionStay(Collision collision)
    {
        if (onCollisionStay != null)
            onCollisionStay(collision);
    }

    void OnCollisionExit(Collision collision)
    {
        if (onCollisionExit != null)
            onCollisionExit(collision);
    }
}
