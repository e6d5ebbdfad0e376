/*
 * A challenge with only a reward and a description key; it adds no completion check of its own.
 */
using System;

[Serializable]
public class FirstDailyChallenge : Challenge
{
    public FirstDailyChallenge(ChallengeReward reward) : base(reward, "challenge_description_first_daily_challenge")
    {
    }
}
