/*
 * Keeps a LineRenderer's points matched to a list of transforms every frame, in edit mode too,
 * shifting each point by offset. start and end return the first and last transform, or null when
 * the list is empty.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
[RequireComponent( typeof(LineRenderer) )]
public class TransformsLineRenderer : MonoBehaviour {
	public List<Transform> gameObjects;
	public Vector3 offset;

	private LineRenderer lineRenderer;

	private void Awake ()
	{
		lineRenderer = GetComponent<LineRenderer>();
	}

	private void Update ()
	{
		if( gameObjects == null )
			return;

		lineRenderer.positionCount = gameObjects.Count;

		for( int i = 0; i < gameObjects.Count; i++ ) {
			// A null entry still counts as a point but is not updated, so that point keeps
			// whatever position it had. For example, three entries with a null middle still draw
			// three points.
			if( gameObjects[i] != null )
				lineRenderer.SetPosition( i, gameObjects[i].transform.position + offset );
		}
	}

	public Transform end { get { return gameObjects.Count > 0 ? gameObjects[gameObjects.Count-1] : null; } }

	public Transform start { get { return gameObjects.Count > 0 ? gameObjects[0] : null; } }

	public void AddTransform( Transform transform )
	{
		gameObjects.Add( transform );
	}

	public void Clear()
	{
		gameObjects.Clear();
	}

	public void SetBothColors( Color color )
	{
		lineRenderer.startColor = color;
		lineRenderer.endColor = color;
	}

	public void SetColors( Color startColor, Color endColor )
	{
		lineRenderer.startColor = startColor;
		lineRenderer.endColor = endColor;
	}
}
