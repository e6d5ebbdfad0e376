/*
 * Counts combo ticks that decay over time. Every change to the count restarts a timer of
 * timePerTick seconds. Update lowers the count by one each time the timer runs out, down to
 * minTicks.
 */
using System;
using UnityEngine;

public class ComboTracker2 : MonoBehaviour {
    private int _ticks;
    private const int minTicks = 1;
    private const int normalizeMax = 5;
    private float time;
    public float timePerTick = 1;

    private int ticks {
        get {
            return _ticks;
        }
        set {
            if (_ticks != value) {
                // A change to the count refills the timer, so each Tick or Untick restarts the
                // countdown.
                time = timePerTick;
                _ticks = value;
                if (onChange != null) onChange();
            }
        }
    }

    public event Action onChange;

    public int amount {
        get { return ticks; }
    }

    public float amountNormalized {
        // There is no upper bound, so this can exceed 1. For example, 7 ticks gives 1.4.
        get { return ticks / (float)normalizeMax; }
    }

    void Awake() {
        Reset();
    }

    void Update() {
        time -= Time.deltaTime;
        // At minTicks, Untick leaves the count unchanged, so the timer is not refilled and this
        // branch runs every frame without effect.
        if (time <= 0) {
        Untick();
        }
    }

    public void Untick() {
        ticks = Mathf.Max(ticks - 1, minTicks);
    }

	public void Tick() {
		ticks++;
	}

    public void Reset() {
        ticks = minTicks;
    }
}
