using UnityEngine;

// The score a killed object gives; Collect hands it out once.
public class Points : MonoBehaviour {
	[SerializeField] private int points = 5;

	private bool collected;

	public int Collect () {
		if (collected) return 0;
		collected = true;
		return points;
	}
}
