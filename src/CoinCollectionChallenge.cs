/*
 * A challenge that completes at run end when the player's coins reach the target; the target, in
 * gold, fills the description.
 */
using System;

[Serializable]
public class CoinCollectionChallenge : Challenge
{
    public int coinsRequired
    {
        get;
        private set;
    }

    public CoinCollectionChallenge(int coinsRequired, ChallengeReward reward) : base(reward, "challenge_description_coin_collection", Colors.RichTextGold(coinsRequired))
    {
        this.coinsRequired = coinsRequired;
    }

    public override void AfterRunEnd(Player player, Save save)
    {
        base.AfterRunEnd(player, save);

        // A null player skips the check, so there is no completion.
        if (player != null && player.coins >= coinsRequired)
        {
            OnComplete(save);
        }
    }
}
