/*
 * A challenge that completes at run end when the player's best kill streak reaches the target.
 */
using System;

[Serializable]
public class KillStreakChallenge : Challenge
{
	public int killStreakRequired
	{
		get;
		private set;
	}

    public KillStreakChallenge(int killStreakRequired, ChallengeReward reward) : base(reward, "challenge_description_kill_streak", Colors.RichTextBlue(killStreakRequired))
    {
		this.killStreakRequired = killStreakRequired;
    }

    public override void AfterRunEnd(Player player, Save save)
    {
		base.AfterRunEnd(player, save);

		// Uses the best streak the player recorded, not the streak at the end of the run.
		if (player != null && player.bestKillStreak >= killStreakRequired)
        {
            OnComplete(save);
        }
    }
}
