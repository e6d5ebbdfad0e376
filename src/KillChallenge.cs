/*
 * Counts kills of anything carrying a given category between BeforeRunStart and AfterRunEnd, by
 * listening to the static Killable.onAnyKilled event, and completes once the count reaches the
 * target.
 */
using System;
using UnityEngine;

[Serializable]
public class KillChallenge : Challenge
{
	public int killsRequired
	{
		get;
		private set;
	}
	public string categoryToKill
	{
		get;
		private set;
	}
	public bool singleRun
	{
		get;
		private set;
	}

	/// <summary>
	/// Kept between runs so progress adds up, unless singleRun resets it at each run start.
	/// </summary>
	private int kills = 0;

    public KillChallenge(int killsRequired, string categoryToKill, string descriptionKey, ChallengeReward reward, bool singleRun = false) : base(reward, descriptionKey, Colors.RichTextBlue(killsRequired))
    {
		this.killsRequired = killsRequired;
		this.categoryToKill = categoryToKill;
		this.singleRun = singleRun;
    }

	public override void BeforeRunStart(Player player, Save save)
	{
		base.BeforeRunStart(player, save);

		if (singleRun)
		{
			kills = 0;
		}

		Killable.onAnyKilled += OnKill;
	}

	private void OnKill(Killable killed, HealthEffector killer)
	{
		if (killed != null && killed.HasCategory(categoryToKill))
		{
			kills++;
		}
	}

    public override void AfterRunEnd(Player player, Save save)
    {
		base.AfterRunEnd(player, save);

		// Pairs with the subscription in BeforeRunStart; without it, later runs would count each
		// kill more than once.
		Killable.onAnyKilled -= OnKill;

        if (kills >= killsRequired)
        {
			OnComplete(save);
        }
    }

	public override string GetProgressString()
	{
		return Colors.RichTextBlue(kills);
	}

    /// <summary>
    /// Matches on category alone, so a 100-bandit challenge and a 125-bandit challenge count as
    /// equal.
    /// </summary>
    public override bool Equals(Challenge challenge)
    {
        return challenge is KillChallenge && ((KillChallenge)challenge).categoryToKill.Equals(categoryToKill);
    }
}
