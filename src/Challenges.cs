/*
 * Builds the challenge lists. The starting set and the fixed first and second daily challenges are
 * created fresh on each read, apart from PANDA_CHALLENGE, which is one static instance placed in
 * every starting list. GetDailyChallenges returns a pool of brown-chest daily challenges that
 * grows with the levels the save has reached, minus any entry equal to the challenge to exclude.
 */
using System;
using System.Collections.Generic;

public static class Challenges
{
	public static List<Challenge> STARTING_CHALLENGES
	{
		get
		{
			return new List<Challenge>()
			{
				new KillStreakChallenge(50, new CharacterReward(Character.Amazon)),
				new KillChallenge(250, "gravestone", "challenge_description_smash_gravestones", new CharacterReward(Character.Wizard)),
                new CharacterLvlChallenge(10, new CharacterReward(Character.Monk)),
                new DistanceChallenge(450, new CharacterReward(Character.Sumo)),				
				new ScoreChallenge(1000, new CharacterReward(Character.Werewolf)),
                PANDA_CHALLENGE
			};
		}
	}

    public static List<Challenge> GetDailyChallenges(Challenge excludeChallenge)
    {
        List<Challenge> dailyChallenges = new List<Challenge>
        {
		    new CoinCollectionChallenge(25, new ChallengeRewardChest(Chest.Type.Brown, 1)),
            new NoKillChallenge(25, new ChallengeRewardChest(Chest.Type.Brown, 1)),
            new KillChallenge(125, "bandit", "challenge_description_defeat_bandits", new ChallengeRewardChest(Chest.Type.Brown, 1))
        };

        Save save = Storage.instance.save;
        // Each of these levels reached at least once adds one more kill challenge, so a save that
        // has reached none of them gets only the first three.
        if (save.GetLevelReachedCount(1) > 0)
        {
            dailyChallenges.Add(new KillChallenge(100, "zombie", "challenge_description_defeat_zombies", new ChallengeRewardChest(Chest.Type.Brown, 1)));
        }
        if (save.GetLevelReachedCount(2) > 0)
        {
            dailyChallenges.Add(new KillChallenge(75, "caveman", "challenge_description_defeat_cavemen", new ChallengeRewardChest(Chest.Type.Brown, 1)));
        }
        if (save.GetLevelReachedCount(3) > 0)
        {
            dailyChallenges.Add(new KillChallenge(50, "lizardman", "challenge_description_defeat_lizardmen", new ChallengeRewardChest(Chest.Type.Brown, 1)));
        }
        if (save.GetLevelReachedCount(4) > 0)
        {
            dailyChallenges.Add(new KillChallenge(25, "skeleton", "challenge_description_defeat_skeletons", new ChallengeRewardChest(Chest.Type.Brown, 1)));
        }

        // Uses each challenge's Equals. For KillChallenge that means the same category, so
        // excluding SECOND_DAILY_CHALLENGE (100 bandits) also drops the 125-bandit entry.
        dailyChallenges.RemoveAll(challenge => challenge.Equals(excludeChallenge));

        return dailyChallenges;
    }

    public static Challenge FIRST_DAILY_CHALLENGE
    {
        get
        {
            return new FirstDailyChallenge(new ChallengeRewardChest(Chest.Type.Brown, 1));
        }
    }

    public static Challenge SECOND_DAILY_CHALLENGE
    {
        get
        {
            return new KillChallenge(100, "bandit", "challenge_description_defeat_bandits", new ChallengeRewardChest(Chest.Type.Brown, 1));
        }
    }

	/// <summary>
	/// A static field, so the same object, and any state it holds, appears in every list
	/// STARTING_CHALLENGES returns.
	/// </summary>
	public static Challenge PANDA_CHALLENGE = new KillChallenge(40, "whisp", "challenge_description_catch_whisps", new CharacterReward(Character.Panda));
}
