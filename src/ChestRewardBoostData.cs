/*
 * Serialized data for a boost reward: its type, duration in hours and added multiplier. The
 * defaults are a 1/6 hour (10 minute) boost that adds 0.5, which shows as 150%.
 */
using UnityEngine;

public class ChestRewardBoostData : ChestRewardData
{
    [SerializeField]
    private Boost.Type _type;
    public Boost.Type type
    {
        get { return this._type; }
        set { this._type = value; }
    }

    [SerializeField]
    private float _durationHours = 1 / 6f;
    public float durationHours
    {
        get { return this._durationHours; }
        set { this._durationHours = value; }
    }

    [SerializeField]
    private float _multiplier = .5f;
    public float multiplier
    {
        get { return this._multiplier; }
        set { this._multiplier = value; }
    }
}
