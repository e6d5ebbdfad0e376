/*
 * A challenge that completes at run end when the player's points reach the target score shown in
 * the description.
 */
using System;

[Serializable]
public class ScoreChallenge : Challenge
{
	public int score
	{
		get;
		private set;
	}

    public ScoreChallenge(int score, ChallengeReward reward) : base(reward, "challenge_description_score", Colors.RichTextBlue(score))
    {
		this.score = score;
    }

    public override void AfterRunEnd(Player player, Save save)
    {
        base.AfterRunEnd(player, save);

        if (player != null && player.points >= score)
        {
            OnComplete(save);
        }
    }
}
