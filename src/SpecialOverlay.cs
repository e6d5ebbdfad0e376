/*
 * Fades the overlay's sprite in to a colour and out to transparent; FadeIn and FadeOut both pass
 * their start and end colours to Fade, which stops any running tween first, so a new fade takes
 * over from the colour on screen.
 */
using System;
using BelriNia;
using UnityEngine;
using UnityEngine.UI;

// Full-screen tint shown while a special item runs. Its object stays active so instance is set;
// only the Image is switched.
public class SpecialOverlay : MonoBehaviour {
	public static SpecialOverlay instance { get; private set; }

	[SerializeField] private Image image;

	private Tween fade;

	private void Awake () {
		instance = this;
		if (image == null) {
			image = GetComponent<Image>();
		}
		image.enabled = false;
	}

	private void OnDestroy () {
		if (fade != null) fade.Stop(false);
		if (instance == this) instance = null;
	}

	public void FadeIn (Sprite sprite, Color color, float duration) {
		// A visible image fades on from its current colour; a hidden one starts from the target
		// colour at zero alpha.
		Color from = image.enabled ? image.color : XColor.GetTransparent(color);
		image.sprite = sprite;
		image.enabled = true;
		Fade(from, color, duration, null);
	}

	public void FadeOut (float duration) {
		if (!image.enabled) return;
		Fade(image.color, XColor.GetTransparent(image.color), duration, () => image.enabled = false);
	}

	private void Fade (Color from, Color to, float duration, Action onComplete) {
		if (fade != null && fade.isRunning) fade.Stop(false);
		image.color = duration > 0 ? from : to;
		fade = new Tween(new ColorValueUpdater(from, to, (c) => image.color = c), duration, null, onComplete);
	}
}
