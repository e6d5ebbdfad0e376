/*
 * Abstract reward that a subclass applies to the save data.
 */
using System;

[Serializable]
public abstract class ChallengeReward {
    public abstract void Apply(Save save);

    public virtual string GetDescriptionString() { return null; }
}
