/*
 * Rotates this object about Z to face the target in the XY plane, running in edit mode too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LookAt2d : MonoBehaviour
{
  public Transform target;

  public bool keepUpright = true;

  private void Update ()
  {
    if (target == null)
    { return; }
    Vector3 viewVector = target.position - transform.position;
    float angle = Mathf.Atan2 (viewVector.y, viewVector.x) * Mathf.Rad2Deg;
    if (keepUpright)
    {
      // For leftward targets, turns 180 about Y instead; e.g. angle 180 gives (0,180,0), facing
      // left but upright.
      if (angle > -90 && angle < 90) { transform.rotation = Quaternion.Euler (new Vector3 (0, 0, angle)); }
      else { transform.rotation = Quaternion.Euler (new Vector3 (0, 180, 180 - angle)); }
    }
    else
    {
      transform.rotation = Quaternion.Euler (new Vector3 (0, 0, angle));
    }
  }
}
