/*
 * Reward that adds a set number of chests of one type to the save.
 */
using System;

[Serializable]
public class ChallengeRewardChest : ChallengeReward {
    public ChallengeRewardChest(Chest.Type type, int number) {
        this.type = type;
        this.number = number;
    }

    public Chest.Type type {
        get;
        private set;
    }

    public int number {
        get;
        private set;
    }

    public override void Apply(Save save) {
        // Only Brown and Legend add chests. Any other type leaves the save unchanged.
        switch(type) {
            case Chest.Type.Brown:
                save.AddBrownChests(number);
                break;
            case Chest.Type.Legend:
                save.AddLegendChests(number);
                break;
        }
    }
}
