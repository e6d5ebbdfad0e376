/*
 * Inclusive integer range marked Serializable; with min 3 and max 5, Contains accepts 3, 4 and 5.
 */
using System;

[Serializable]
public class NumberRange {
	public int min;
	public int max;

	public NumberRange(int min, int max) {
		this.min = min;
		this.max = max;
	}

	public bool Contains(int value) {
		return value >= min && value <= max;
	}
}
