/*
 * Fades a trail and its particles with the player's combo: a smoothed combo value sets both alphas
 * each frame, and once finished, by Finish or the player's death, the object detaches and destroys
 * itself when its trail is empty.
 */
using UnityEngine;

public class PlayerTrail : MonoBehaviour {

	public float minAlpha;
	public float maxAlpha = 1f;

	public float fadeRate = 1f;

	public float comboAmountLerp { get; set; }

	public Player player;

	public ParticleSystem particles;

	public BetterTrailRenderer trailRenderer;

	bool finished;

	void Start() {
		if (player != null) {
			player.hasHealth.onKilled += OnPlayerKilled;
		}
	}

	void OnDestroy() {
		if (player != null) {
			player.hasHealth.onKilled -= OnPlayerKilled;
		}
	}

	void OnPlayerKilled (HealthEffector effector) {
		Finish();
	}

	void Update() {
		if (player != null) {
			// Exponential smoothing: with fadeRate 1 at 60 fps each frame closes about 1.7% of the
			// gap to the combo tracker's normalized amount.
			comboAmountLerp = Mathf.Lerp(comboAmountLerp, player.comboTracker.amountNormalized, Time.deltaTime * fadeRate);
		}

		var c = particles.main.startColor.color;
		c.a = Mathf.Lerp(minAlpha, maxAlpha, comboAmountLerp);
		// The main module is a struct handle, so writing startColor through this local changes the
		// particle system.
		var main = particles.main;
		main.startColor = c;
		trailRenderer.alpha = c.a;

		if (finished && trailRenderer.empty) {
			Destroy(this.gameObject);
		}
	}

	public void Initialize (Player player, Transform parent, Gradient gradient) {
		this.player = player;
		transform.parent = parent;
		transform.localPosition = Vector3.zero;
		trailRenderer.gradient = gradient;

		var newColorOverLifetimeModule = particles.colorOverLifetime;
		newColorOverLifetimeModule.color = new ParticleSystem.MinMaxGradient(gradient);
	}

	public void Finish(bool completeLine = true) {
		finished = true;
		transform.parent = null;
	}
}
