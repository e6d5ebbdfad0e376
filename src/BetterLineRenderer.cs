/*
 * Builds a ribbon mesh every LateUpdate along a path whose x and y come from the shapeX and shapeY
 * curves and whose z runs linearly from 0 to length in local space. The path is sampled at
 * numSegments+1 points. At each point AddVerts places two vertices half a thickness to either
 * side, across both the line direction and faceDirection; with alignToCamera, faceDirection is
 * replaced by the direction to the main camera. Vertex colors blend startColor into endColor, with
 * alpha scaled by the alpha curve.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
public class BetterLineRenderer : MonoBehaviour
{
    public AnimationCurve shapeX;
    public AnimationCurve shapeY;

    public float length = 10;
    public float thickness = 1;

    public Color startColor;
    public Color endColor;
    public AnimationCurve alpha;

    [Range(0f, 1f)]
    public float start;
    [Range(0f, 1f)]
    public float end = 1;

    public int numSegments = 10;

    public bool alignToCamera;
    public Vector3 faceDirection;

    private MeshFilter meshFilter;
    private Mesh mesh;

    private Vector3[] vertices;
    private int[] triangles;
    private Color32[] colors;
    private Vector3[] normals;

    private Vector3 cameraPosition;
    private Matrix4x4 worldToLocal;

    protected virtual void Awake()
    {
        meshFilter = GetComponent<MeshFilter>();
        mesh = meshFilter.mesh;
        if (mesh == null)
        {
            mesh = new Mesh();
            meshFilter.mesh = mesh;
        }

        // Two vertices per sampled point: numSegments 10 gives 22 vertices and 60 triangle
        // indices. The buffers are sized once here from numSegments.
        vertices = new Vector3[numSegments * 2 + 2];
        triangles = new int[numSegments * 6];
        colors = new Color32[vertices.Length];
        normals = new Vector3[vertices.Length];
    }

    void LateUpdate()
    {
        GenerateMesh();
    }

    private void GenerateMesh()
    {
        // With fewer than one segment the mesh keeps whatever it last held.
        if (numSegments < 1)
            return;

        Array.Clear(vertices, 0, vertices.Length);
        Array.Clear(triangles, 0, triangles.Length);
        Array.Clear(colors, 0, colors.Length);
        Array.Clear(normals, 0, normals.Length);

        cameraPosition = Camera.main.transform.position;

        worldToLocal = transform.worldToLocalMatrix;

        int vi = 0;
        int ti = 0;
        int ci = 0;

        int maxGeneration = numSegments + 1;

        for (int i = 0; i < numSegments; i++)
        {
            // Segment i spans i/n to (i+1)/n of the path; with n 10, segment 3 spans 0.3 to 0.4.
            float progressStart = Mathf.InverseLerp(0, numSegments, i);
            float progressEnd = Mathf.InverseLerp(0, numSegments, i + 1);

            Vector3 a = GetProgressPosition(progressStart);
            Vector3 b = GetProgressPosition(progressEnd);

            if (alignToCamera)
            {
                faceDirection = cameraPosition - a;
            }

            // Each quad joins this point's pair (vi, vi+1) to the next pair (vi+2, vi+3), which
            // the next iteration or the final pair after the loop fills in.
            triangles[ti] = vi;
            triangles[ti + 1] = vi + 1;
            triangles[ti + 2] = vi + 2;

            triangles[ti + 3] = vi + 2;
            triangles[ti + 4] = vi + 1;
            triangles[ti + 5] = vi + 3;

            ti += 6;

            Vector3 lineDirection = b - a;
            // Points are in world space here; AddVerts converts them back to local space with
            // worldToLocal.
            vi += AddVerts(vi, a, lineDirection, faceDirection);

            // Color progress is remapped so the gradient runs across the start..end window and is
            // clamped outside it.
            Color color = GetProgressColor(Mathf.InverseLerp(start, end, progressStart));
            colors[ci] = color;
            colors[ci + 1] = color;

            ci += 2;
        }

        Vector3 pointB = GetProgressPosition(1);

        if (alignToCamera)
        {
            faceDirection = cameraPosition - pointB;
        }

        // The last pair's direction comes from a point just before the end, at n/(n+1) of the
        // path, about 0.909 for n 10.
        float preceedingProgress = Mathf.InverseLerp(0, maxGeneration, maxGeneration - 1);
        Vector3 preceedingPoint = GetProgressPosition(preceedingProgress);
        vi += AddVerts(vi, pointB, pointB - preceedingPoint, faceDirection);

        Color lastColor = GetProgressColor(1);
        colors[ci] = lastColor;
        colors[ci + 1] = lastColor;
        ci += 2;

        UpdateMesh(mesh, vertices, triangles, colors, normals);
    }

    private Vector3 GetProgressPosition(float progress)
    {
        return transform.TransformPoint(new Vector3(shapeX.Evaluate(progress), shapeY.Evaluate(progress), Mathf.Lerp(0, length, progress)));
    }

    private Color GetProgressColor(float progress)
    {
        Color final = Color.Lerp(startColor, endColor, progress);

        final.a *= alpha.Evaluate(progress);

        return final;
    }


    private int AddVerts(int index, Vector3 point, Vector3 lineDirection, Vector3 faceDirection)
    {
        // The cross product gives a width direction perpendicular to both the line and
        // faceDirection, so the ribbon lies flat toward faceDirection.
        Vector3 offsetDirection = Vector3.Cross(lineDirection, faceDirection).normalized;

        vertices[index] = worldToLocal.MultiplyPoint(point - offsetDirection * (thickness * 0.5f));
        vertices[index + 1] = worldToLocal.MultiplyPoint(point + offsetDirection * (thickness * 0.5f));

        normals[index] = faceDirection;
        normals[index + 1] = faceDirection;

        return 2;
    }

    private void UpdateMesh(Mesh mesh, Vector3[] vertices, int[] triangles, Color32[] colors = null, Vector3[] normals = null)
    {
        mesh.MarkDynamic();
        // The mesh is cleared before the new arrays are assigned so they are not checked against
        // the old triangle data.
        mesh.Clear();
        mesh.vertices = vertices;
        mesh.triangles = triangles;
        mesh.colors32 = colors;
        mesh.normals = normals;
    }
}
