/*
 * Keeps static counts of health pickups: a live count that rises on Start and falls on destroy,
 * and a running total that only rises.
 */
using UnityEngine;

public class HealthPickup : Piece
{
    private static int _count;
    private static int _numSpawned;

    public static int currentCount
    {
        get { return _count; }
    }

    public static int numSpawned
    {
        get { return _numSpawned; }
    }

    protected override void Start()
    {
        base.Start();
        _count++;
        _numSpawned++;
    }

    private void OnDestroy()
    {
        _count--;
    }
}
