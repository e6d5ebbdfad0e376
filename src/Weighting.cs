/*
 * Scales item weights to a target sum, picks an index at random in proportion to weight, and gives
 * one weight's share of the total.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Weighting {
	public interface Weighted {
		float weighting { get; set; }
	}

	public static void NormalizeWeights<T>(List<T> list, float ratio = 1, float maxMultiplier = 2.0f) where T : Weighted {
		float sum = 0;
		for (int i = 0; i < list.Count; i++) {
			sum += list[i].weighting;
		}
		// Weights 1 and 3 with ratio 1 give mul 0.25, so 0.25 and 0.75; a sum of 0.2 would need 5
		// but is capped at maxMultiplier 2.
		float mul = Mathf.Min(ratio / sum, maxMultiplier);
		for (int i = 0; i < list.Count; i++) {
			list[i].weighting *= mul;
		}
	}

	public static int RandomWeightedIndex<T>(List<T> list, int indexToAvoid = -1) where T : Weighted {
		float total = 0;
		int last = -1;
		for (int i = 0; i < list.Count; i++) {
			if (i != indexToAvoid && list[i].weighting > 0) {
				total += list[i].weighting;
				last = i;
			}
		}
		if (last < 0) {
			return -1;
		}

		float pick = Random.value * total;
		// Stops before last, which takes whatever pick remains.
		for (int i = 0; i < last; i++) {
			if (i == indexToAvoid || list[i].weighting <= 0) {
				continue;
			}
			if (pick < list[i].weighting) {
				return i;
			}
			pick -= list[i].weighting;
		}
		return last;
	}

	public static float GetProbability<T>(float weighting, List<T> list) where T : Weighted {
		float total = 0;
		for (int i = 0; i < list.Count; i++) {
			total += Mathf.Max(0, list[i].weighting);
		}
		return total > 0 ? Mathf.Max(0, weighting) / total : 0;
	}
}
