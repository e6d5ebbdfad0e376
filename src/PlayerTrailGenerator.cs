/*
 * Keeps one trail parented to this transform; before each player teleport it finishes the current
 * trail, leaving it behind, and starts a new one seeded with the old smoothed combo value so its
 * alpha continues without a jump.
 */
using UnityEngine;

public class PlayerTrailGenerator : MonoBehaviour {

	[SerializeField] Player player;
	public PlayerTrail trailPrefab;
	public float distanceThreshold = 6f;

	public Gradient gradient;

	public PlayerTrail currentTrail { get; set; }

	void Start() {
		player.beforeTeleport += BeforeTeleport;

		NewTrail();
	}

	void OnDestroy() {
		player.beforeTeleport -= BeforeTeleport;
	}

	void BeforeTeleport () {
		ReplaceTrail();
	}

	void NewTrail(float comboAmountLerp = 0f) {
		currentTrail = Instantiate(trailPrefab);
		currentTrail.Initialize(player, transform, gradient);
		currentTrail.comboAmountLerp = comboAmountLerp;
	}

	void ReplaceTrail() {
		float comboAmountLerp = 0f;
		if (currentTrail != null) {
			comboAmountLerp = currentTrail.comboAmountLerp;
			currentTrail.Finish();
		}
		NewTrail(comboAmountLerp);
	}
}
