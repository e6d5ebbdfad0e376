/*
 * Turns this object so its forward vector points at the target, snapping or easing toward that
 * rotation. With a stepper assigned, it adds itself there at start and LateUpdate skips; otherwise
 * LateUpdate steps it every frame.
 */
using UnityEngine;

public class LookAt : MonoBehaviour, Steppable
{
  public Transform target;
  
  public Vector3 forwardVector;

  [SerializeField] bool smooth;
  [SerializeField] float smoothSpeed;

  [SerializeField] Stepper stepper;
  public bool dontRemoveOnLoad { get; set; }

  private void Start ()
  {
    if (stepper != null)
    { stepper.Add (this); }
  }

  private void LateUpdate ()
  {
    if (stepper == null)
    { Step (Time.deltaTime); }
  }

  public void Step (float time)
  {
    if (!isActiveAndEnabled) { return; }
    Vector3 viewVector = (target.position - transform.position).normalized;
    var relativeForward = forwardVector;
    if (transform.parent != null)
    {
      // Converts the view vector into the parent's local space, where the rotation is built and set.
      viewVector = transform.parent.InverseTransformDirection (viewVector);
    }
    var targetRotation = Quaternion.FromToRotation (relativeForward, viewVector);
    if (smooth)
    {
      // Covers deltaTime times smoothSpeed of the remaining turn per call, clamped to one; e.g.
      // 0.02 times 5 covers a tenth.
      transform.localRotation = Quaternion.Lerp (transform.localRotation, targetRotation, Time.deltaTime * smoothSpeed);
    }
    else 
    {
      transform.localRotation = targetRotation;
    }
  }

  public bool IsComplete () { return false; }
}
