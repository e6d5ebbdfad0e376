/*
 * Keeps the world position inside per-axis bounds, in edit mode too. The infinite defaults leave
 * an axis unbounded.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ClampPosition : MonoBehaviour
{
    public bool smooth;
    public float xMin = float.NegativeInfinity;
    public float xMax = float.PositiveInfinity;
    public float yMin = float.NegativeInfinity;
    public float yMax = float.PositiveInfinity;
    public float zMin = float.NegativeInfinity;
    public float zMax = float.PositiveInfinity;
    public float smoothForce = 1f;

    void Update()
    {
        Vector3 position = transform.position;

        // Nothing is changed while the position is inside every bound.
        if (position.x < xMin || position.x > xMax ||
            position.y < yMin || position.y > yMax ||
            position.z < zMin || position.z > zMax)
        {
            if (smooth)
                ClampSmooth();

            else
                ClampImmediate();
        }
    }

    private void ClampImmediate()
    {
        Vector3 position = transform.position;

        position.x = Mathf.Clamp(position.x, xMin, xMax);
        position.y = Mathf.Clamp(position.y, yMin, yMax);
        position.z = Mathf.Clamp(position.z, zMin, zMax);

        transform.position = position;
    }

    private void ClampSmooth()
    {
        Vector3 position = transform.position;
        Vector3 clampedPosition = transform.position;

        clampedPosition.x = Mathf.Clamp(position.x, xMin, xMax);
        clampedPosition.y = Mathf.Clamp(position.y, yMin, yMax);
        clampedPosition.z = Mathf.Clamp(position.z, zMin, zMax);

        // Moves a fraction smoothForce * deltaTime of the remaining gap each frame. For example, x
        // 12, xMax 10, smoothForce 5 and deltaTime 0.02 give t 0.1, so x becomes 11.8. Lerp clamps
        // t to 1, so a large factor snaps straight to the bound.
        position.x = Mathf.Lerp(position.x, clampedPosition.x, smoothForce * Time.deltaTime);
        position.y = Mathf.Lerp(position.y, clampedPosition.y, smoothForce * Time.deltaTime);
        position.z = Mathf.Lerp(position.z, clampedPosition.z, smoothForce * Time.deltaTime);

        transform.position = position;
    }
}
