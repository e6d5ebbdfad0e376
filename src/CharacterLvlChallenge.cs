/*
 * A challenge that completes at run end when the played character's saved level reaches the
 * required level; the level, in blue, fills the description.
 */
using System;

[Serializable]
public class CharacterLvlChallenge : Challenge
{
    public int characterLvlRequired
    {
        get;
        private set;
    }

    public CharacterLvlChallenge(int characterLvlRequired, ChallengeReward reward) : base(reward, "challenge_description_character_lvl", Colors.RichTextBlue(characterLvlRequired))
    {
        this.characterLvlRequired = characterLvlRequired;
    }

    public override void AfterRunEnd(Player player, Save save)
    {
        base.AfterRunEnd(player, save);

        // Only the character the player just used is checked, with its level read from the save.
        if (player != null && save.GetCharacter(player.type).GetLevel() >= characterLvlRequired)
        {
            OnComplete(save);
        }
    }
}
