/*
 * Serializable base for challenges that grant a ChallengeReward on completion. A challenge with no
 * start time counts as started at once and never expires. One with a start time begins at that
 * moment and expires one day later. OnComplete applies the reward once, then reports it through
 * onComplete and Analytics.
 */
using System;
using UnityEngine;

[Serializable]
public abstract class Challenge : IEquatable<Challenge> {
    /// <summary>
    /// Sentinel value meaning no start time has been set.
    /// </summary>
    internal static readonly DateTime EMPTY_DATETIME = DateTime.MinValue;

    public Challenge(ChallengeReward reward, string descriptionKey, params object[] descriptionParams) {
        this.reward = reward;
        this.descriptionKey = descriptionKey;
        this.descriptionParams = descriptionParams;
        startTime = EMPTY_DATETIME;
    }

    public event Action<Challenge> onComplete;

    public DateTime startTime {
        get; set;
    }

    public bool hasStartTime {
        get { return startTime != EMPTY_DATETIME; }
    }

    public bool hasStarted {
        get { return !hasStartTime || DateTime.Now >= startTime; }
    }

    public bool hasExpired {
        // The challenge expires once more than one day has passed since startTime.
        get { return hasStartTime && DateTime.Now > startTime.AddDays(1); }
    }

    [Obsolete("Use the new localization-friendly descriptionKey and descriptionParams")]
    public string description {
        get;
        private set;
    }

    public string descriptionKey {
        get;
        private set;
    }

    public object[] descriptionParams {
        get;
        private set;
    }

    public ChallengeReward reward {
        get;
        private set;
    }

    public bool viewed {
        get;
        set;
    }

    public T GetReward<T>() where T : ChallengeReward {
        return (T) reward;
    }

    public bool complete {
        get;
        private set;
    }

    public virtual string GetProgressString() {
        return null;
    }

    public virtual void BeforeRunStart(Player player, Save save) { }
    public virtual void AfterRunEnd(Player player, Save save) { }

    protected void OnComplete(Save save) {
        // Stops the reward from being applied twice, or from being applied before the start time.
        if(complete || !hasStarted) {
            return;
        }

        complete = true;
        reward.Apply(save);

        if(onComplete != null) {
            onComplete(this);
        }

        if(reward is CharacterReward) {
            Analytics.LogCharacterUnlocked(((CharacterReward) reward).character);
        }

        Analytics.LogChallengeComplete(this);
    }

    public void Complete() {
        OnComplete(Storage.instance.save);
    }

    /// <summary>
    /// Equality depends only on the runtime type, so two instances of the same subclass are equal
    /// whatever their rewards or start times.
    /// </summary>
    public virtual bool Equals(Challenge other) {
        return other != null && other.GetType() == GetType();
    }
}
