/*
 * Treats vectors as equal when every component matches after rounding to thousandths, and hashes
 * those same integers, so 0.0001 and 0.0004 compare equal.
 */
using System.Collections.Generic;
using UnityEngine;

public class Vector3Comparer : IEqualityComparer<Vector3> {
	const float PRECISION = 1000f;

	public bool Equals(Vector3 a, Vector3 b) {
		return Round(a.x) == Round(b.x) && Round(a.y) == Round(b.y) && Round(a.z) == Round(b.z);
	}

	public int GetHashCode(Vector3 v) {
		return (Round(v.x) * 73856093) ^ (Round(v.y) * 19349663) ^ (Round(v.z) * 83492791);
	}

	static int Round(float value) {
		return Mathf.RoundToInt(value * PRECISION);
	}
}
