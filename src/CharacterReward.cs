/*
 * A challenge reward that reveals a character in the save. Its description puts the character's
 * display name, in green, into a localised template.
 */
using System;

[Serializable]
public class CharacterReward : ChallengeReward
{

    public Character character { get; private set; }

    public CharacterReward(Character character)
    {
        this.character = character;
    }

    public override string GetDescriptionString()
    {
        // The enum value is used as an index into the prefab array, so the enum order must match
        // that array.
        string characterName = CharacterPrefabs.instance.characters[(int)character].prefab.characterName;
        return String.Format(i18n.GetString("challenge_reward_character_reveal"), Colors.RichTextGreen(characterName));
    }

    public override void Apply (Save save)
    {
        save.RevealCharacter(character);
    }
}
