/*
 * Holds a pickup's value, rolled at random within a range. Take empties it and marks it taken, and
 * after that it ignores further amount changes.
 */
using System;
using UnityEngine;

public class Currency : MonoBehaviour {
	[SerializeField]
	private int amountMin;

	[SerializeField]
	private int amountMax;

	private bool _taken;
	private int amount;

	public bool taken {
		get {
			return _taken;
		}
	}

	void Awake() {
		SetAmount(amountMin, amountMax);
	}

	public int Take() {
		// Later calls return 0, because the amount is cleared here.
		int amount = this.amount;
		this.amount = 0;
		_taken = true;
		return amount;
	}

	public void SetAmount(int amount) {
		SetAmount(amount, amount);
	}

	public void SetAmount(int amountMin, int amountMax) {
		if (_taken) return;
		this.amountMin = amountMin;
		this.amountMax = amountMax;
		// Random.Range with ints excludes the maximum, so adding 1 makes the roll inclusive. For
		// example, 3 and 5 can give 3, 4 or 5.
		amount = UnityEngine.Random.Range(amountMin, amountMax + 1);
	}
}
