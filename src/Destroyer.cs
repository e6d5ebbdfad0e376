/*
 * Destroys the GameObject of any collider entering this trigger.
 */
using UnityEngine;

public class Destroyer : MonoBehaviour
{
    void OnTriggerEnter(Collider collider)
    {
        Destroy(collider.gameObject);
    }
}
