/*
 * A challenge that completes at run end when the player's distance reaches the target row count
 * shown in the description.
 */
using System;

[Serializable]
public class DistanceChallenge : Challenge
{
	public int distance
	{
		get;
		private set;
	}

    public DistanceChallenge(int distance, ChallengeReward reward) : base(reward, "challenge_description_distance", Colors.RichTextBlue(distance))
    {
		this.distance = distance;
    }

    public override void AfterRunEnd(Player player, Save save)
    {
		base.AfterRunEnd(player, save);

		// A null player skips the check.
		if (player != null && player.distance >= distance)
        {
            OnComplete(save);
        }
    }
}
