/*
 * Builds a ribbon mesh through the world positions of this object's children, in child order. Each
 * consecutive pair becomes a quad facing Camera.main, and closeLoop adds a segment from the last
 * child back to the first. The mesh is built once in Start, and again every frame when isDynamic
 * is set.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class CustomLineRenderer : MonoBehaviour
{
    public float width;
    public bool closeLoop;
    public bool isDynamic;

    private MeshFilter meshFilter;
    private Mesh mesh;
    private List<Vector3> vertices;
    private List<int> triangles;

    void Awake()
    {
        meshFilter = GetComponent<MeshFilter>();

        // meshFilter.mesh gives this renderer its own mesh instance, so editing it leaves a shared
        // mesh untouched.
        mesh = meshFilter.mesh;

        if (mesh == null)
        {
            mesh = new Mesh();
            meshFilter.mesh = mesh;
        }

        vertices = new List<Vector3>();
        triangles = new List<int>();
    }

	void Start ()
    {
        GenerateMesh();
	}

    void Update()
    {
        if (isDynamic)
            GenerateMesh();
    }

    private void GenerateMesh()
    {
        vertices.Clear();
        triangles.Clear();

        // Fewer than two children produce no segments in this loop.
        for (int i = 0; i < transform.childCount - 1; i++)
            GenerateSegment(transform.GetChild(i).position, transform.GetChild(i + 1).position);

        if (closeLoop)
            GenerateSegment(transform.GetChild(transform.childCount - 1).position, transform.GetChild(0).position);

        UpdateMesh(mesh, vertices, triangles);
    }

    // One camera-facing quad of the given width per segment, its corners in this object's local space.
    private void GenerateSegment(Vector3 start, Vector3 end)
    {
        Matrix4x4 worldToLocal = transform.worldToLocalMatrix;
        // The cross product is perpendicular to both the segment and the view direction, and is
        // scaled to half the width. For example, a width of 0.2 puts the edges 0.1 either side of
        // the line.
        Vector3 side = Vector3.Cross(start - end, Camera.main.transform.position - start).normalized * (width * .5f);
        // Each segment appends its own four vertices, so its triangle indices are offset by the
        // current vertex count.
        int index = vertices.Count;

        vertices.AddMany(worldToLocal.MultiplyPoint(start + side), worldToLocal.MultiplyPoint(end + side),
            worldToLocal.MultiplyPoint(start - side), worldToLocal.MultiplyPoint(end - side));
        // Vertex order is 0 start+side, 1 end+side, 2 start-side, 3 end-side, split into triangles
        // (0,3,1) and (2,3,0).
        triangles.AddMany(index + 0, index + 3, index + 1, index + 2, index + 3, index + 0);
    }

    private void UpdateMesh(Mesh mesh, List<Vector3> vertices, List<int> triangles, List<Color32> colors = null, List<Vector2> uvs = null)
    {
        if (isDynamic)
            mesh.MarkDynamic();

        // Clearing first prevents the old triangles from referencing indices beyond a smaller new
        // vertex array.
        mesh.Clear();

        mesh.vertices = vertices.ToArray();
        mesh.triangles = triangles.ToArray();

        if (colors != null)
            mesh.colors32 = colors.ToArray();

        if (uvs != null)
            mesh.uv = uvs.ToArray();

        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
    }
}
