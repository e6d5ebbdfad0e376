/*
 * Builds a unit plane centred on the origin whose vertical gradient follows colorStops. Each stop
 * adds a row of two vertices at height stop − 0.5, each pair of consecutive rows forms a band of
 * two triangles, and both vertices of a row take the stop's color, so the mesh blends between
 * stops. Start builds the mesh once; in edit mode Update rebuilds it every frame so inspector
 * changes show, while in play mode only the colors refresh, and only when dynamicColors is set.
 */
using UnityEngine;
using BelriNia;
using System;

[RequireComponent(typeof(MeshFilter))]
[ExecuteInEditMode]
public class GradientPlane : MonoBehaviour
{
	[Serializable]
	public class ColorStop
	{
		public Color color;
		public float stop;

		public ColorStop(Color color, float stop)
		{
			this.color = color;
			this.stop = stop;
		}
	}

	public ColorStop[] colorStops = new []
	{
		new ColorStop(Color.red, 0f),
		new ColorStop(Color.blue, 1f)
	};
	public bool dynamicColors;

	private Mesh mesh;
	private Vector3[] vertices;
	private Vector2[] uv;
	private Color[] vertColors;

	private int numVerts { get { return colorStops.Length * 2; } }

	void Start()
	{
		// With fewer than two stops there is no band to draw, so no mesh is built.
		if (colorStops.Length < 2)
		{
			Debug.LogError("There must be at least 2 colors");
			return;
		}
		
		mesh = new Mesh();
		GetComponent<MeshFilter>().mesh = mesh;
		vertColors = new Color[numVerts];

		UpdateVertices();
		UpdateTriangles();
		UpdateColors();
		mesh.RecalculateNormals();
	}

	void Update()
	{
		if (!Application.isPlaying)
		{
			mesh.Clear();
			UpdateVertices();
			UpdateTriangles();
			mesh.RecalculateNormals();
			vertColors = new Color[numVerts];
			UpdateColors();
		}
		else if (dynamicColors)
			UpdateColors();
	}

	void UpdateVertices()
	{
		vertices = new Vector3[numVerts];
		uv = new Vector2[numVerts];
		
		for (int i = 0; i < colorStops.Length; i++)
		{
			float stopOffset = -0.5f + colorStops[i].stop;
			vertices[i * 2] = new Vector3(-0.5f, stopOffset, 0f);
			vertices[i * 2 + 1] = new Vector3(0.5f, stopOffset, 0f);
			uv[i * 2] = new Vector2(0, stopOffset + 0.5f);
			uv[i * 2 + 1] = new Vector2(1, stopOffset + 0.5f);
		}

		mesh.vertices = vertices;
		mesh.uv = uv;
	}

	void UpdateTriangles()
	{
		// numQuads counts triangles: 3 stops give 6 vertices, 12 indices and bands over rows 0–1
		// and 1–2.
		int numQuads = (colorStops.Length - 1) * 2;
		int[] triangles = new int[numQuads * 3];
		
		for (int i = 0; i < triangles.Length / 6; i++)
		{
			// Per band, vertices 2i and 2i+1 are the left and right of row i, and 2i+2 and 2i+3
			// those of row i+1.
			triangles[i * 6 + 0] = i * 2 + 0;
			triangles[i * 6 + 1] = i * 2 + 2;
			triangles[i * 6 + 2] = i * 2 + 1;
			triangles[i * 6 + 3] = i * 2 + 2;
			triangles[i * 6 + 4] = i * 2 + 3;
			triangles[i * 6 + 5] = i * 2 + 1;
		}

		mesh.triangles = triangles;
	}

	void UpdateColors()
	{
		for (int i = 0; i < colorStops.Length; i++)
		{
			vertColors[i * 2] = colorStops[i].color;
			vertColors[i * 2 + 1] = colorStops[i].color;
		}

		mesh.colors = vertColors;
	}

	public Color GetColor(int index)
	{
		return colorStops[index].color;
	}

	/// <summary>
	/// Only the stop changes here; the mesh picks it up at the next UpdateColors, which in play
	/// mode needs dynamicColors.
	/// </summary>
	public void SetColor(int index, Color color)
	{
		colorStops[index].color = color;
	}
}
