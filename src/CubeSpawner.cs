/*
 * Spawns copies of the prefab at this position with a random rotation, from a never-ending
 * coroutine started in Start.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("")]
public class CubeSpawner : MonoBehaviour 
{
  public Transform CubePrefab;
  public float Interval = 0.5f;

  void Start () 
  {
    if (CubePrefab == null) { return; }
    StartCoroutine (SpawnCube());
  }

  IEnumerator SpawnCube () 
  {
    float timer = 0;
    while (true) 
    {
      timer += Time.deltaTime;
      if (timer > Interval) 
      {
        // Resetting to zero drops any excess time.
        timer = 0;
        Instantiate (CubePrefab, transform.position, Random.rotationUniform);
      }
      yield return null;
    }
  }
}
