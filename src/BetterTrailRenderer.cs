/*
 * Builds a ribbon mesh behind the object. LateUpdate records a point each time the object has
 * moved past distancePerSection and drops points beyond maxSegments or past their lifetime.
 * GenerateMesh then turns the remaining points, plus the current position, into vertex pairs
 * joined by quads. Each pair is colored from the gradient by the fraction of its lifetime used.
 * The vertex, index, color and normal arrays are sized once in Awake and reused every frame.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This custom trail renderer is completely camera facing and doesn't depend on a skinned mesh renderer
/// </summary>
[RequireComponent(typeof(MeshFilter))]
public class BetterTrailRenderer : MonoBehaviour
{
	public Gradient gradient;
	public float distancePerSection = 1.0f;
	public float lifetime = 1.0f;
	public float alpha = 1.0f;
	public float thickness = 1.0f;
	public int maxSegments = 10;
	public bool alignToCamera;
	public Vector3 faceDirection = Vector3.up;

	private MeshFilter meshFilter;
	private Mesh mesh;
	private Vector3[] vertices;
	private int[] triangles;
	private Color32[] colors;
	private Vector3[] normals;

	public bool empty { get; set; }

	protected virtual void Awake()
	{
		empty = true;
		meshFilter = GetComponent<MeshFilter>();
		mesh = meshFilter.mesh;

		if ( mesh == null ) {
			mesh = new Mesh();
			meshFilter.mesh = mesh;
		}

		// Each point gives two vertices and the live position two more, so 10 segments need 22
		// vertices and 60 triangle indices.
		vertices = new Vector3[maxSegments * 2 + 2];
		triangles = new int[maxSegments * 6];
		colors = new Color32[vertices.Length];
		normals = new Vector3[vertices.Length];

		points = new LinkedList<Point>();
	}

	/// <summary>
	/// A trail sample: where it was taken, the lifetime it has left, and the movement direction
	/// used to orient its cross-section.
	/// </summary>
	private struct Point
	{
		public Vector3 position;
		public float lifetime;
		public Vector3 direction;

		public Point( Vector3 position, float lifetime, Vector3 direction )
		{
			this.position = position;
			this.lifetime = lifetime;
			this.direction = direction;
		}
	}

	private void Start()
	{
		// Seeding previousPosition here stops the first LateUpdate from counting the distance from
		// the world origin as travel.
		previousPosition = transform.position;
	}

	private void OnDestroy()
	{
		Destroy( mesh );
	}

	private LinkedList<Point> points;
	private Pool< LinkedListNode<Point> > pointPool;

	private float distanceTraveled;
	private Vector3 direction;
	private Vector3 previousPosition;

	private void LateUpdate()
	{
		// Only record a new point if the transform has moved far enough from the last point

		var difference = transform.position - previousPosition;
		if( transform.position != previousPosition ) {
			direction = difference.normalized;
			distanceTraveled += difference.magnitude;
			previousPosition = transform.position;
		}
		// Travel resets to zero rather than being reduced, so overshoot is dropped: with
		// distancePerSection 1, moves of 0.7 and 0.7 record a point at 1.4 and the next section
		// starts from 0.
		if( distanceTraveled > distancePerSection ) {
			points.AddLast( new Point( transform.position, lifetime, direction ) );
			distanceTraveled = 0;
		}

		if( points.First == null ) return;

		mesh.Clear();

		// Clean up point LinkedList

		while( points.Count > maxSegments
			|| points.First != null && points.First.Value.lifetime <= 0 ) {
			// Removes from the oldest end; lifetimes fall in GenerateMesh, so a point that expires
			// this frame is removed on the next one.
			points.RemoveFirst();
		}
		empty = points.Count <= 0;

		GenerateMesh();
	}

	private Vector3 cameraPosition;

	private void GenerateMesh()
	{
		var node = points.First;
		if( node == null ) return;

		// Unused slots stay zero, so their index triples are 0,0,0 and form invisible degenerate
		// triangles.
		System.Array.Clear( vertices, 0, vertices.Length );
		System.Array.Clear( triangles, 0, triangles.Length );
		System.Array.Clear( colors, 0, colors.Length );
		System.Array.Clear( normals, 0, normals.Length );

		cameraPosition = Camera.main.transform.position;

		// Store the world to local matrix so we maintain a nice relative offset to the position of this GameObject once it's put into the mesh

		worldToLocal = transform.worldToLocalMatrix;

		// Generate mesh geometry from our list of points

		int vertexIndex = 0, triangleIndex = 0, colorIndex = 0;
		while( node != null ) {
			var point = node.Value;
			// Point is a struct, so the decremented copy must be written back into the node to
			// persist.
			point.lifetime -= Time.deltaTime;
			node.Value = point;
			var position = point.position;

			// This overwrites the public faceDirection field, so the last camera-facing value
			// remains if alignToCamera is turned off.
			if( alignToCamera ) faceDirection = cameraPosition - position;

			// Add 4 vertices for our section of mesh

			triangles[triangleIndex] = vertexIndex;
			// Two triangles join this pair to the next pair; a next pair always exists because the
			// current position adds one after the loop.
			triangles[triangleIndex+1] = vertexIndex+1;
			triangles[triangleIndex+2] = vertexIndex+2;
			triangles[triangleIndex+3] = vertexIndex+2;
			triangles[triangleIndex+4] = vertexIndex+1;
			triangles[triangleIndex+5] = vertexIndex+3;

			triangleIndex += 6;

			vertexIndex += AddVerts( vertexIndex, position, point.direction, faceDirection );

			// Remaining life maps to elapsed fraction: with lifetime 1, a point with 0.25 left
			// samples the gradient at 0.75.
			var color = GetColor( Mathf.InverseLerp( lifetime, 0, point.lifetime ) );
			colors[colorIndex] = color;
			colors[colorIndex+1] = color;

			colorIndex += 2;

			node = node.Next;
		}

		// Lastly, throw in a vertex at our current position so we stay attached to this GameObject

		var currentPosition = transform.position;

		if( alignToCamera ) faceDirection = cameraPosition - currentPosition;
		vertexIndex += AddVerts( vertexIndex, currentPosition, direction, faceDirection );

		var currentColor = GetColor( 0 );
		colors[colorIndex] = currentColor;
		colors[colorIndex+1] = currentColor;
		colorIndex += 2;

		UpdateMesh( mesh, vertices, triangles, colors, normals );
	}

	private int AddVerts( int index, Vector3 point, Vector3 lineDirection, Vector3 faceDirection )
	{
		// The offset is perpendicular to travel and face directions; if they are parallel, the
		// cross product is zero and both vertices fall on the point.
		var normal = Vector3.Cross( lineDirection, faceDirection ).normalized;
		// Stored in local space because the mesh is drawn with this object's transform; thickness
		// 1 puts each vertex 0.5 to either side.
		vertices[index] = worldToLocal.MultiplyPoint( point + -normal * ( thickness * 0.5f ) );
		vertices[index + 1] = worldToLocal.MultiplyPoint( point + normal * ( thickness * 0.5f ) );
		normals[index] = faceDirection;
		normals[index + 1] = faceDirection;
		return 2;
	}

	private Matrix4x4 worldToLocal;

	private void UpdateMesh(
		Mesh mesh,
		Vector3[] vertices,
		int[] triangles,
		Color32[] colors = null,
		Vector3[] normals = null
	) {
		mesh.MarkDynamic();
		mesh.Clear();

		mesh.vertices = vertices;
		mesh.triangles = triangles;
		mesh.colors32 = colors;
		mesh.normals = normals;
	}

	private Color GetColor( float lifetimeNormalized )
	{
		var c = gradient.Evaluate( lifetimeNormalized );
		c.a *= alpha;
		return c;
	}
}
