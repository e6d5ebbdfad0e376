/*
 * At Awake, samples one color every paletteDensity pixels along row 0 of fromTexture into a
 * palette. Out-of-range indices return the last color.
 */
using UnityEngine;

public class VoxelColors : Singleton<VoxelColors>
{
	public int paletteDensity = 8;
	public Texture2D fromTexture;

	Color[] colors;

	public Color this[int colorIndex]
	{
		get
		{
			if (colorIndex >= 0 && colorIndex <= (colors.Length - 1))
			{
				return colors[colorIndex];
			}
			return colors[colors.Length - 1];
		}
	}

	protected override void Awake()
	{
		base.Awake();
		// A 64-pixel-wide texture with density 8 gives 8 colors, read at x = 0, 8, …, 56.
		colors = new Color[fromTexture.width / paletteDensity];
		for (int i = 0; i < colors.Length; i++)
		{
			int paletteIndex = i * paletteDensity;
			colors[i] = fromTexture.GetPixel(paletteIndex, 0);
		}
	}
}
