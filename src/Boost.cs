/*
 * Represents a time-limited multiplier of one of three kinds. Its window opens when the object is
 * constructed and lasts a fixed span. Every derived property reads the local clock on each access,
 * so its answer changes over time. Static helpers pick the boost that ends last from a list and
 * add up a list's multipliers.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class Boost : IEquatable<Boost>
{
    [Serializable]
    public enum Type
    {
        XP,
        Coin,
        Portal
    }

    public Boost(Type type, TimeSpan timeSpan, float multiplier)
    {
        this.type = type;
        this.timeSpan = timeSpan;
        this.multiplier = multiplier;
        // Start is the local wall clock at construction, so hasStarted is true at once and the
        // boost ends timeSpan later.
        startTime = DateTime.Now;
    }

    public Type type { get; private set; }

    public DateTime startTime { get; private set; }

    public TimeSpan timeSpan { get; private set; }
    public TimeSpan timeRemaining
    {
        get {
            // This goes negative once the boost has expired: a 30-second span read 40 seconds
            // after construction gives minus 10 seconds.
            return startTime.Add(timeSpan) - DateTime.Now;
        }
    }
    public bool hasStarted
    {
        get {
            return DateTime.Now >= startTime;
        }
    }

    public bool hasExpired
    {
        get {
            return DateTime.Now > expirationTime;
        }
    }

    public DateTime expirationTime
    {
        get {
            return startTime.Add(timeSpan);
        }
    }

    public bool isActive
    {
        get {
            return hasStarted && !hasExpired;
        }
    }

    public float multiplier { get; private set; }

    /// <summary>
    /// Runtime type, span, multiplier and start time are compared; the type property is not part of
    /// the comparison.
    /// </summary>
    public virtual bool Equals(Boost other)
    {
        return other != null
            && other.GetType() == GetType()
            && other.timeSpan == timeSpan
            && other.multiplier == multiplier
            && other.startTime == startTime;
    }

    public static Boost GetLongest(List<Boost> boosts)
    {
        Boost longest = null;
        // An empty list yields null. On ties the earlier entry is kept, because only a strictly
        // later expiration replaces it.
        if (boosts.Count > 0) 
        {
            longest = boosts[0];
            foreach (var boost in boosts)
            {
                if (boost.expirationTime > longest.expirationTime)
                {
                    longest = boost;
                }
            }
        }
        return longest;
    }

    public static float GetMultiplierTotal(List<Boost> boosts)
    {
        // Multipliers are summed, not multiplied: boosts of 1.5 and 2 give 3.5, and an empty list
        // gives 0.
        float total = 0f;
        foreach (var boost in boosts)
        {
            total += boost.multiplier;
        }
        return total;
    }
}
