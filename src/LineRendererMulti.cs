/*
 * Builds one mesh each frame from several chains of transforms, with a flat quad of fixed width
 * between each pair of neighbouring transforms, turned to face the main camera. Start sizes shared
 * vertex, index and UV arrays for maxSegments quads. GenerateMesh refills those arrays from the
 * current transform positions and hands them to the mesh. The total number of segments across all
 * chains must not exceed maxSegments, or the array writes run past the end.
 */
using UnityEngine;
using System.Collections.Generic;

public class LineRendererMulti : MonoBehaviour {

	public List<TransformsLineRenderer> lineRenderers;

	public float width;

	public int maxSegments;

	Mesh mesh;

	Vector3[] vertices;
	int[] triangles;
	Vector2[] uvs;

	// Use this for initialization
	void Start () {
		// Each quad needs 4 vertices and 6 triangle indices, so maxSegments 10 gives 40 vertices
		// and 60 indices.
		mesh = GetComponent<MeshFilter>().mesh;
		
		if (mesh == null) {
			mesh = new Mesh();
		}

		vertices = new Vector3[maxSegments * 4];
		triangles = new int[maxSegments * 6];
		uvs = new Vector2[vertices.Length];
	}
	
	// Update is called once per frame
	void Update () {
		GenerateMesh();
	}

	static Vector2[] QUAD_UVS = new Vector2[]{
		new Vector2(0, 1), new Vector2(1, 1),
		new Vector2(0, 0), new Vector2(1, 0)

	};


	/// <summary>
	/// Vertices are written in world space and then moved into this object's local space, so the
	/// mesh lines up when the MeshFilter's transform renders it.
	/// </summary>
	void GenerateMesh(){
		// Clearing first drops the old index buffer before new vertices are assigned.
		mesh.Clear();
		// Slots not refilled this frame stay 0, so they form degenerate triangles on vertex 0 and
		// draw nothing.
		System.Array.Clear(triangles, 0, triangles.Length);

		int vertIndex = 0;
		int triangleIndex = 0;
		Matrix4x4 worldToLocal = transform.worldToLocalMatrix;
		Vector3 cameraPosition = Camera.main.transform.position;

		for (int i = 0; i < lineRenderers.Count; i++) {
			List<Transform> tfs = lineRenderers[i].gameObjects;

			for (int j = 0; j < tfs.Count - 1; j++) {
				Vector3 pointA = tfs[j].position;
				Vector3 pointB = tfs[j + 1].position;

				// This is the segment direction, not a surface normal.
				Vector3 normal = pointA - pointB;
				Vector3 eyePos = cameraPosition - pointA;
				// Crossing the segment direction with the direction to the camera gives a side
				// vector that faces the quad toward the viewer. For a segment along x seen from
				// the z axis, this is along y.
				Vector3 perpendicular = Vector3.Cross(normal, eyePos).normalized;
				
				// Vertices 0 and 1 sit on the +perpendicular side, at A and B; vertices 2 and 3
				// sit on the opposite side.
				vertices[vertIndex + 0] = worldToLocal.MultiplyPoint(pointA + perpendicular * (width * .5f));
				vertices[vertIndex + 1] = worldToLocal.MultiplyPoint(pointB + perpendicular * (width * .5f));
				vertices[vertIndex + 2] = worldToLocal.MultiplyPoint(pointA + -perpendicular * (width * .5f));
				vertices[vertIndex + 3] = worldToLocal.MultiplyPoint(pointB + -perpendicular * (width * .5f));

				// The two triangles (0,3,1) and (2,3,0) share the diagonal 0-3 and cover the whole
				// quad.
				triangles[triangleIndex + 0] = vertIndex + 0;
				triangles[triangleIndex + 1] = vertIndex + 3;
				triangles[triangleIndex + 2] = vertIndex + 1;

				triangles[triangleIndex + 3] = vertIndex + 2;
				triangles[triangleIndex + 4] = vertIndex + 3;
				triangles[triangleIndex + 5] = vertIndex + 0;

				// U runs 0 to 1 from A to B, and V is 1 on the +perpendicular edge and 0 on the
				// other.
				uvs[vertIndex + 0] = QUAD_UVS[0];
				uvs[vertIndex + 1] = QUAD_UVS[1];
				uvs[vertIndex + 2] = QUAD_UVS[2];
				uvs[vertIndex + 3] = QUAD_UVS[3];

				vertIndex += 4;
				triangleIndex += 6;
			}
		}

		mesh.MarkDynamic();
		mesh.vertices = vertices;
		mesh.uv = uvs;
		mesh.triangles = triangles;
	}
}
