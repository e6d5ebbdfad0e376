/*
 * Shows pooled floating text each time the assigned player collects currency. The player setter
 * subscribes Emit, and OnDestroy unsubscribes it. Each text is reparented to the points canvas
 * while it plays, and returned to this object and the pool when its tween finishes.
 */
using UnityEngine;

public class CoinTextEmitter : PrefabPool<PointsText> {
    public RectTransform pointsCanvas;

    [SerializeField]
    private float critScale;

    protected Player _player;

    public Color colorMin = Color.white;
    public Color colorMax = Color.green;
    public Color colorCrit = Color.red;
    public float minScale = 1;
    public float maxScale = 1.4f;

    public virtual Player player {
        get {
            return _player;
        }
        set {
            _player = value;
            // Assigning a player adds Emit again each time. Assigning the same player twice makes
            // each collection emit twice.
            player.onCollectCurrecy += Emit;
        }
    }

    protected virtual void OnDestroy() {
        if (player != null) {
            player.onCollectCurrecy -= Emit;
        }
    }

    protected void Emit(int points, Vector3 position, bool crit) {
        PointsText pointsText = Take(false, true);
        pointsText.transform.SetParent(pointsCanvas, false);
        pointsText.transform.position = position;

        // Because amount is fixed at 1, the lerps always give maxScale and colorMax. For example,
        // maxScale 1.4 with critScale 2 gives a crit scale of 2.8.
        float amount = 1;
        float scale = crit ? critScale : 1;
        pointsText.text.transform.localScale = Vector3.one * Mathf.Lerp(minScale, maxScale, amount) * scale;

        if (crit) {
            pointsText.text.color = colorCrit;
        }
        else {
            pointsText.text.color = Color.Lerp(colorMin, colorMax, amount);
        }

        BelriNia.Tween tween = pointsText.Play(points, Vector3.up);
        // On completion the text is parented back under this pool before it is released.
        tween.OnComplete += () => {
            pointsText.transform.SetParent(transform, false);
            Release(pointsText, true);
        };
    }
}
