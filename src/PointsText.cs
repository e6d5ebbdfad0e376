/*
 * Shows a points popup and returns a tween that moves it from its current position toward distance
 * along dir while its text fades to clear.
 */
using BelriNia;
using UnityEngine;
using UnityEngine.UI;

// A pooled popup: shows the points and drifts distance along dir while fading out.
public class PointsText : MonoBehaviour {
	public Text text;
	public string format = "+{0}";
	public float distance = 1f;
	public float duration = 1f;

	private void Awake () {
		if (text == null) {
			text = GetComponentInChildren<Text>();
		}
	}

	public Tween Play (int points, Vector3 dir) {
		text.text = string.Format(format, points);
		Vector3 from = transform.position;
		// dir is normalized, so only its direction counts: dir (0,3,0) with distance 1 ends one
		// unit up.
		Vector3 to = from + dir.normalized * distance;
		Color color = text.color;
		// The starting colour is captured once, so at p 0.5 the alpha is half of the original.
		return new Tween(new FloatValueUpdater((p) => {
			transform.position = Vector3.Lerp(from, to, p);
			text.color = XColor.GetTransparent(color, color.a * (1f - p));
		}), duration, EaseFunctions.easeOutCubic);
	}
}
