/*
 * Easing curves that map linear progress p in 0..1 to shaped progress, each returning 0 at p = 0
 * and 1 at p = 1. getEaseForSelection turns an inspector selection into one of these delegates.
 */
using UnityEngine;

public static class EaseFunctions {
	
	public static Ease getEaseForSelection(EaseSelection selection) {
		switch (selection) {
			case EaseSelection.EaseInSine:
				return easeInSine;
			case EaseSelection.EaseIn:
				return easeIn;
			case EaseSelection.EaseInCubic:
				return easeInCubic;
			case EaseSelection.EaseInQuart:
				return easeInQuart;
			case EaseSelection.EaseOutSine:
				return easeOutSine;
			case EaseSelection.EaseOut:
				return easeOut;
			case EaseSelection.EaseOutCubic:
				return easeOutCubic;
			case EaseSelection.EaseOutQuart:
				return easeOutQuart;
			case EaseSelection.EaseInOutSine:
				return easeInOutSine;
			case EaseSelection.EaseInOut:
				return easeInOut;
			case EaseSelection.EaseInOutCubic:
				return easeInOutCubic;
			case EaseSelection.EaseInOutQuart:
				return easeInOutQuart;
			// Any selection without a case falls back to linear.
			default:
				return linear;
		}
	}
	
	
	public static Ease linear = (float p) => {
		return p;
	};
	
	public static Ease easeInSine = (float p) => {
		return -Mathf.Cos(p * (Mathf.PI / 2f)) + 1f;
	};
	
	public static Ease easeIn = (float p) => {
		return Mathf.Pow(p, 2f);
	};
	
	public static Ease easeInCubic = (float p) => {
		return Mathf.Pow(p, 3f);
	};
	
	public static Ease easeInQuart = (float p) => {
		return Mathf.Pow(p, 4f);
	};
	
	public static Ease easeOutSine = (float p) => {
		return Mathf.Sin(p * (Mathf.PI / 2f));
	};
	
	/// <summary>
	/// Quadratic ease-out, 2p - p². At p = 0.5 it gives 0.75.
	/// </summary>
	public static Ease easeOut = (float p) => {
		return -p * (p - 2f);
	};
	
	public static Ease easeOutCubic = (float p) => {
		// Shifting p to p - 1 mirrors the cubic. At p = 0.5, -0.125 + 1 gives 0.875.
		p = p - 1f;
		return p * p * p + 1f;
	};
	
	public static Ease easeOutQuart = (float p) => {
		p = p - 1f;
		return -(p * p * p * p - 1f);
	};
	
	public static Ease easeInOutSine = (float p) => {
		return -0.5f * (Mathf.Cos(Mathf.PI * p) - 1f);
	};
	
	public static Ease easeInOut = (float p) => {
		// Doubling p splits the curve into halves: ease-in for the first half and a mirrored
		// ease-out for the second. p = 0.25 gives 0.125, p = 0.75 gives 0.875, and p = 0.5 gives
		// 0.5.
		p = p * 2f;
		if (p < 1f) {
			return 0.5f * p * p;
		}
		p = p - 1f;
		return -0.5f * (p * (p - 2f) - 1f);
	};
	
	public static Ease easeInOutCubic = (float p) => {
		p = p * 2f;
		if (p < 1f) {
			return 0.5f * p * p * p;
		}
		p = p - 2f;
		return 0.5f * (p * p * p + 2f);
	};
	
	public static Ease easeInOutQuart = (float p) => {
		p = p * 2f;
		if (p < 1f) {
			return 0.5f * p * p * p * p;
		}
		p = p - 2f;
		return -0.5f * (p * p * p * p - 2f);
	};
}
