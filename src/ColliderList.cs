/*
 * Keeps a list of colliders currently in contact, adding one on collision enter, removing one on
 * exit, and clearing the list on disable.
 */
using UnityEngine;
using System.Collections.Generic;

public class ColliderList : MonoBehaviour
{
    private List<Collider> colliders;

    void Awake()
    {
        colliders = new List<Collider>();
    }

    void OnCollisionEnter(Collision collision)
    {
        colliders.Add(collision.collider);
    }

    void OnCollisionExit(Collision collision)
    {
        colliders.Remove(collision.collider);
    }

    void OnDisable()
    {
        colliders.Clear();
    }

    public bool HasCollider(Collider collider)
    {
        return colliders.Contains(collider);
    }

    /// <summary>
    /// Returns the live list itself, without purging destroyed entries.
    /// </summary>
    public List<Collider> current { get { return colliders; } }
    public int count
    { 
        get 
        { 
            // Removes entries whose colliders have been destroyed and so compare equal to null,
            // before counting.
            colliders.RemoveAll(item => item == null);
            return colliders.Count;
        } 
    }
}
