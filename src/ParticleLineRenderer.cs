/*
 * Draws a ribbon mesh through all live particles each LateUpdate. The ribbon starts at this
 * transform's position and visits particles in order of remaining lifetime, most first. Awake
 * sizes the arrays from maxParticles. Each point adds a pair of vertices set thickness apart,
 * consecutive pairs are joined by two triangles, and each pair takes the colour of its particle. A
 * particle born too soon after its neighbour gets its start colour cleared, and that change is
 * written back to the system.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(ParticleSystem), typeof(MeshRenderer), typeof(MeshFilter))]
public class ParticleLineRenderer : MonoBehaviour {
	private class ParticleComparer : IComparer<ParticleSystem.Particle> {
		/// <summary>
		/// The comparison is negated to sort in descending order, so lifetimes 0.2, 0.9 and 0.5
		/// sort as 0.9, 0.5, 0.2.
		/// </summary>
		public int Compare(ParticleSystem.Particle x, ParticleSystem.Particle y) {
			return - x.remainingLifetime.CompareTo(y.remainingLifetime);
		}
	}

	public float thickness = 1.0f;
	public float minTimeBetweenParticles = 0.001f;
	public bool alignToCamera;

	MeshFilter meshFilter;
	public ParticleSystem particleSystem { get; private set; }
	Mesh mesh;
	Vector3[] vertices;
	int[] triangles;
	Color32[] colors;
	Vector3[] normals;

	ParticleSystem.Particle[] particles;
	ParticleComparer particleComparer;

	Vector3 cameraPosition;
	Matrix4x4 worldToLocal;
	
	protected virtual void Awake() {
		meshFilter = GetComponent<MeshFilter>();
		mesh = meshFilter.mesh;
		
		if (mesh == null) {
			mesh = new Mesh();
			meshFilter.mesh = mesh;
		}

		particleSystem = GetComponent<ParticleSystem>();
		particles = new ParticleSystem.Particle[particleSystem.main.maxParticles];
		particleComparer = new ParticleComparer();
		// There are two vertices per particle plus one extra pair for the anchor at the transform
		// position.
		vertices = new Vector3[particleSystem.main.maxParticles * 2 + 2];
		triangles = new int[particleSystem.main.maxParticles * 6];
		colors = new Color32[vertices.Length];
		normals = new Vector3[vertices.Length];
	}

	void LateUpdate() {
		GenerateMesh();
	}
	
	void GenerateMesh() {
		int count = particleSystem.particleCount;
		
		// With no particles the mesh is emptied, and the early return also avoids reading
		// particles[0].
		if (count < 1) {
			mesh.Clear();
			
			return;
		}

		// Only the first count entries are live. Entries past them hold stale data, so the sort is
		// limited to count.
		particleSystem.GetParticles(particles);
		System.Array.Sort(particles, 0, count, particleComparer);

		// Index slots left unused stay 0 and form degenerate triangles.
		System.Array.Clear(vertices, 0, vertices.Length);
		System.Array.Clear(triangles, 0, triangles.Length);
		System.Array.Clear(colors, 0, colors.Length);
		System.Array.Clear(normals, 0, normals.Length);

		worldToLocal = transform.worldToLocalMatrix;
		// Without camera alignment, the width lies across the segment and the up axis, and the
		// normals point up.
		Vector3 lineDirection = Vector3.up;
		
		if (alignToCamera) {
			cameraPosition = Camera.main.transform.position;

			lineDirection = cameraPosition - particles[0].position;
		}
		
		int vertIndex = 0;
		int triangleIndex = 0;
		int colorIndex = 0;

		// The anchor pair takes the first particle's colour.
		Color32 color = particles[0].GetCurrentColor(particleSystem);
		colors[0] = color;
		colors[1] = color;
		colorIndex += 2;
		Vector3 lastPosition = transform.position;

		// The anchor pair is oriented along the line from the transform to the first particle.
		vertIndex += AddVerts(vertIndex, transform.position, particles[0].position - transform.position, lineDirection);

		for (int i = 0; i < count; i++) {
			if (alignToCamera) {
				lineDirection = cameraPosition - particles[i].position;
			}
            //fixes artifact at birth of particles
			if (i > 0 && particles[i - 1].remainingLifetime - particles[i].remainingLifetime < minTimeBetweenParticles) {
				// The gap check uses minTimeBetweenParticles: a lifetime gap of 0.0005 against
				// 0.001 clears the colour. That cleared colour is then picked up when the colour
				// is read below.
				particles[i].startColor = Color.clear;
			}
			
			Vector3 direction = particles[i].position - lastPosition;
			
			vertIndex += AddVerts(vertIndex, particles[i].position, direction, lineDirection);
			
			lastPosition = particles[i].position;
			
			// The anchor takes vertex pair 0, so particle i joins pair i (vertices 2i and 2i+1) to
			// pair i+1. For i=0 the triangles are 0,1,2 and 2,1,3.
			triangles[triangleIndex + 0] = i * 2 + 0;
			triangles[triangleIndex + 1] = i * 2 + 1;
			triangles[triangleIndex + 2] = i * 2 + 2;
			
			triangles[triangleIndex + 3] = i * 2 + 2;
			triangles[triangleIndex + 4] = i * 2 + 1;
			triangles[triangleIndex + 5] = i * 2 + 3;
			
			triangleIndex += 6;
			
			color = particles[i].GetCurrentColor(particleSystem);
			// colorIndex moves in step with vertIndex, so pair i+1 gets particle i's colour.
			colors[colorIndex] = color;
			colors[colorIndex + 1] = color;
			colorIndex += 2;
		}
		
		// This writes the cleared start colours back into the system.
		particleSystem.SetParticles(particles, count);
		
		UpdateMesh(mesh, vertices, triangles, colors, normals);
	}
	
	/// <summary>
	/// Places two vertices half a thickness either side of point, along the direction perpendicular
	/// to both inputs, and converts them to local space. Their normals are set to faceDirection
	/// without normalizing. It returns 2 so the caller can advance its vertex index.
	/// </summary>
	int AddVerts (int index, Vector3 point, Vector3 lineDirection, Vector3 faceDirection) {
		Vector3 perpendicular = Vector3.Cross(lineDirection, faceDirection).normalized;
			
		vertices[index] = worldToLocal.MultiplyPoint(point + perpendicular * (thickness * .5f));
		vertices[index + 1] = worldToLocal.MultiplyPoint(point + -perpendicular * (thickness * .5f));

		normals[index] = faceDirection;
		normals[index + 1] = faceDirection;

		return 2;
	}
	
	/// <summary>
	/// Clearing before assignment drops the previous index buffer, so it cannot clash with the new
	/// vertex array.
	/// </summary>
	void UpdateMesh (Mesh mesh, Vector3[] vertices, int[] triangles, Color32[] colors = null, Vector3[] normals = null) {
		mesh.MarkDynamic();
		mesh.Clear();
		mesh.vertices = vertices;
		mesh.triangles = triangles;
		mesh.colors32 = colors;
		mesh.normals = normals;
	}
}
