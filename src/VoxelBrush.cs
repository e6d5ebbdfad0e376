/*
 * Paints voxels where the mouse ray hits a collider. The left button writes value and the right
 * button writes 0, once per frame while held, and the left button wins when both are down.
 */
using UnityEngine;

public class VoxelBrush : MonoBehaviour {
  public VoxelChunkManager voxelManager;
  private Camera camera;
  public uint value = 1;

  private void Start() {
    camera = Camera.main;
  }

  private void Update() {

    if (Input.GetMouseButton(0)) {
      Paint(value);
    } else if (Input.GetMouseButton(1)) {
      Paint(0);
    }
  }

  private void Paint(uint value) {
    var ray = camera.ScreenPointToRay(Input.mousePosition);
    RaycastHit hit;
    Physics.Raycast(ray, out hit);

    // A miss leaves hit empty, so a null collider means nothing was hit.
    if (hit.collider != null) {
      voxelManager.SetField(hit.point, value);
      Debug.DrawLine(camera.transform.position, hit.point, Color.cyan, 0.1f);
    }
  }
}
