/*
 * Counts combo ticks between minTicks and maxTicks. It raises onChange only when the count
 * actually changes.
 */
using System;
using UnityEngine;

public class ComboTracker : MonoBehaviour {
    public int maxTicks;
    private int _ticks;
    public int minTicks = 1;

    private int ticks {
        get {
            return _ticks;
        }
        set {
            // Writing the same value again, as Tick does at the maximum, raises no event.
            if (_ticks != value) {
                _ticks = value;
                if (onChange != null) onChange();
            }
        }
    }

    public event Action onChange;

    public int amount {
        get { return ticks; }
    }

    /// <summary>
    /// Maps the count onto 0..1. For example, with minTicks 1 and maxTicks 5, 3 ticks gives 0.5.
    /// </summary>
    public float amountNormalized {
        get { return Mathf.InverseLerp(minTicks, maxTicks, ticks);}
    }

    void Awake() {
        Reset();
    }

	public void Tick() {
		ticks = Mathf.Clamp(ticks + 1, minTicks, maxTicks);
	}

    public void Reset() {
        ticks = minTicks;
    }
}
