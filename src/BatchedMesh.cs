/*
 * While enabled, this object's own renderer is hidden and the object is registered with
 * MeshBatcherManager. When disabled, the renderer is shown again and the object is removed from
 * the manager.
 */
using UnityEngine;

public class BatchedMesh : MonoBehaviour
{
    public MeshFilter meshFilter { get; private set; }
    public Material material { get { return renderer.sharedMaterial; } }
    private Renderer renderer;

    void Awake()
    {
        meshFilter = this.GetComponent<MeshFilter>();
        renderer = this.GetComponent<Renderer>();
    }

    void OnEnable()
    {
        if (renderer != null)
            renderer.enabled = false;

        // The null check lets this run with no manager present; the renderer is still toggled.
        if (MeshBatcherManager.instance != null)
            MeshBatcherManager.instance.AddMesh(this);
    }

    void OnDisable()
    {
        if (renderer != null)
            renderer.enabled = true;

        if (MeshBatcherManager.instance != null)
            MeshBatcherManager.instance.RemoveMesh(this);
    }
}
