/*
 * Each onCollectPoints event from the assigned Player takes a PointsText from the pool, places it
 * on pointsCanvas at the event position, sizes and colours it by the crit flag, and plays its
 * tween. When the tween completes, the text is moved back under this object and released to the
 * pool.
 */
using UnityEngine;

// Shows pooled floating points for each kill the assigned player scores, flying away from the
// killer.
public class PointsEmitter : PrefabPool<PointsText> {
	public RectTransform pointsCanvas;
	public Color color = Color.white;
	public Color colorCrit = Color.red;
	public float critScale = 1.5f;

	private Player _player;

	public Player player {
		get { return _player; }
		// Moves the subscription from the old player to the new one, so Emit is attached at most
		// once; assigning null just detaches.
		set {
			if (_player != null) _player.onCollectPoints -= Emit;
			_player = value;
			if (_player != null) _player.onCollectPoints += Emit;
		}
	}

	/// <summary>
	/// Detaches so the player stops calling Emit on a destroyed emitter.
	/// </summary>
	private void OnDestroy () {
		if (_player != null) _player.onCollectPoints -= Emit;
	}

	private void Emit (int points, Vector3 position, Vector3 direction, bool crit) {
		PointsText pointsText = Take(false, true);
		pointsText.transform.SetParent(pointsCanvas, false);
		pointsText.transform.position = position;
		pointsText.text.transform.localScale = Vector3.one * (crit ? critScale : 1f);
		pointsText.text.color = crit ? colorCrit : color;

		BelriNia.Tween tween = pointsText.Play(points, direction);
		tween.OnComplete += () => {
			pointsText.transform.SetParent(transform, false);
			Release(pointsText, true);
		};
	}
}
