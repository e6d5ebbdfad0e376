/*
 * Makes the attached camera sort transparent objects orthographically, in edit mode too.
 */
using UnityEngine;
using UnityEngine.Rendering;

[AddComponentMenu("SuperChop/Camera 2D")]
[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class Camera2D : MonoBehaviour
{
    void Awake()
    {
        GetComponent<Camera>().transparencySortMode = TransparencySortMode.Orthographic;
    }
}
