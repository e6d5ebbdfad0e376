/*
 * Draws a jagged line through child transforms spaced along local z and fed to a
 * TransformsLineRenderer, each offset in y by Perlin noise. Generate resets the fade, builds the
 * children once, moves them if the length changed, and re-randomises their offsets. Update scales
 * the alpha of both line colors by the fade's secondsNormalized.
 */
using UnityEngine;
using System.Collections.Generic;
using BelriNia;

public class Lightning : MonoBehaviour
{
	public Color startColor;
	public Color endColor;
	public float length;
	public float density;
	public float noiseAmount;
	public float noiseFrequency;
	public float fadeTime;
	public bool generateOnStart = true;
	public TransformsLineRenderer lineRenderer;

	private DelayBehaviour fade;
	private int numSegments;
	private bool filled;

	void Awake()
	{
		fade = gameObject.AddComponent<DelayBehaviour>();
		fade.Action(fadeTime);
		fade.Finish();
	}

	void Start()
	{
		if (generateOnStart)
			Generate();
	}

	void Update()
	{
		Color start = startColor;
		Color end = endColor;
		start.a = Mathf.Lerp(0, startColor.a, fade.secondsNormalized);
		end.a = Mathf.Lerp(0, endColor.a, fade.secondsNormalized);
		lineRenderer.SetColors(start, end);
	}

	///<summary>Generate the transforms, if not filled, and randomize the position of them.</summary>
	public void Generate(bool changeLength = true)
	{
		fade.Reset();
		if (!filled)
			FillTransforms();
		else if (changeLength) 
			UpdateLength();
		Randomize();
	}

	public void FillTransforms()
	{
		// The segment count is truncated, e.g. length 5 and density 2 give 10 children at z 0, 0.5
		// … 4.5.
		numSegments = (int)(length * density);
		lineRenderer.Clear();
		for (int i = 0; i < numSegments; i++)
		{
			float ratio = (float)i / numSegments;
			GameObject go = new GameObject();
			Transform section = go.transform;
			section.parent = transform;
			section.localPosition = new Vector3(0, 0, ratio * length);
			lineRenderer.AddTransform(section);
		}
		filled = true;
	}

	private void UpdateLength()
	{
		List<Transform> tfs = lineRenderer.gameObjects;
		// Reuses the existing children, so the count stays at numSegments from the last fill even
		// if density changed.
		for (int i = 0; i < numSegments; i++)
		{
			float ratio = (float)i / numSegments;
			tfs [i].localPosition = new Vector3(0, 0, ratio * length);
		}
	}
	
	public void Randomize()
	{
		if (transform.childCount < 1)
			FillTransforms();
		List<Transform> tfs = lineRenderer.gameObjects;
		float random = Random.value * 1000;
		for (int i = 0; i < tfs.Count; i++)
		{
			float ratio = (float)i / tfs.Count;
			float centerAmount;
			// centerAmount is 0 for the first child and peaks at 0.5 mid-line, so offsets shrink
			// toward both ends, e.g. ratios 0.2 and 0.8 both give 0.2.
			if (ratio < 0.5f)
				centerAmount = ratio;
			else
				centerAmount = 1.0f - ratio;
			// The random shift of up to 1000 plus Time.time moves each call to a different stretch
			// of the noise, and noiseFrequency sets how fast the noise varies along the line.
			float noiseOffset = (ratio + (Time.time + random)) / noiseFrequency;
			// PerlinNoise, roughly in 0–1, is mapped to −1–1 before scaling by noiseAmount and the
			// taper.
			float randomY = (Mathf.PerlinNoise(0, noiseOffset) * 2.0f - 1.0f) * noiseAmount * centerAmount;
			SetPosition(tfs [i], randomY);
		}
	}

	/// <summary>
	/// Subclasses can override this to apply the offset differently; this version sets only local
	/// y.
	/// </summary>
	protected virtual void SetPosition(Transform section, float randomY)
	{
		Vector3 pos = section.localPosition;
		pos.y = randomY;
		section.localPosition = pos;
	}
}
