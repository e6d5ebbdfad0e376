/*
 * Counts how long the player's x stays outside ±thresholdX, resetting on return, and after
 * timeAllowance seconds moves the player to column 0 of its current row every frame until it is
 * back inside.
 */
using UnityEngine;

public class RestrictPlayerToX : MonoBehaviour {

	Player player;
	[SerializeField] float thresholdX = 5f;
	float timeOutOfBounds;
	[SerializeField] float timeAllowance = 0.2f;

	void Awake () {
		player = GetComponent<Player>();
	}
	
	void Update () {
		if (player.transform.position.x > thresholdX || player.transform.position.x < -thresholdX) {
			timeOutOfBounds += Time.deltaTime;
		} else {
			timeOutOfBounds = 0f;
		}

		if (timeOutOfBounds > timeAllowance) {
			RecenterPlayer();
		}
	}

	void RecenterPlayer () {
		player.OccupySpace(new Index2(0, player.index.y), false);
	}
}
