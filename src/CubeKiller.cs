/*
 * Destroys the game object of any collider entering this trigger.
 */
using UnityEngine;

[AddComponentMenu("")]
public class CubeKiller : MonoBehaviour 
{
  void OnTriggerEnter (Collider other) 
  {
    Destroy (other.gameObject);
  }
}
