/*
 * Chance buff whose Proc succeeds with probability probabilityPerCount times the stack count, e.g.
 * 0.1 at 3 stacks gives 0.3.
 */
using System;
using UnityEngine;

public class PointCrit : Buff {
    [SerializeField] private float probabilityPerCount;

    protected float probability {
        get { return probabilityPerCount * count; }
    }

    public virtual bool Proc() {
        return UnityEngine.Random.value < probability;
    }
}
