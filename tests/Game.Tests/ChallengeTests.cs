using System;
using System.Collections.Generic;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    public class ChallengeTests : GameTest
    {
        // From the host's start, a save with the Hero (tutorial done) that `setup` prepares, then a run: a hop right onto
        // the first level's enemy, one left onto its coin, and the lifebar runs out.
        static Player Run(Action<Save> setup)
        {
            Player player = StartRun(setup: setup);
            foreach (KeyCode key in new[] { KeyCode.J, KeyCode.F })
            {
                Input.PressKey(key);
                Engine.Run(0.6f);
            }
            Engine.Run(40f);
            Assert.True(player.hasHealth.killed);
            return player;
        }

        // The run's coin meets a one-coin daily challenge: its brown chest is granted at the run's end and not again when
        // the scene ends; character select shows it complete, its ok opens the chest, and the next challenge comes from
        // the pool without it, from tomorrow.
        [Fact]
        public void RunMeetingTheDailyGoalCompletesItAndGrantsItsChestOnce()
        {
            var daily = new CoinCollectionChallenge(1, new ChallengeRewardChest(Chest.Type.Brown, 1));
            Run(save => Build.Set(save, "_dailyChallenge", daily));
            Save s = Storage.instance.save;
            Assert.True(daily.complete);
            Assert.Equal(1, s.brownChests);
            SceneManager.LoadScene(1);
            Engine.Run(2f);
            Assert.Equal(1, s.brownChests);
            Assert.Contains(Challenges.GetDailyChallenges(daily), c => c.Equals(s.dailyChallenge));
            Assert.Equal(DateTime.Today.AddDays(1), s.dailyChallenge.startTime);
            Assert.StartsWith("clicked", Commands.Click("daily challenge complete notification(Clone)/ok"));
            Engine.Run(1f);
            Assert.NotNull(Commands.Find("brown chest notification(Clone)"));
        }

        // A daily challenge that rewards a legend chest opens the legend chest first on its ok, though a brown chest waits
        // too and the next challenge rewards a brown one.
        [Fact]
        public void DailyGoalsOkOpensTheChestOfItsOwnReward()
        {
            var daily = new CoinCollectionChallenge(1, new ChallengeRewardChest(Chest.Type.Legend, 1));
            Run(save => { Build.Set(save, "_dailyChallenge", daily); save.AddBrownChests(1); });
            SceneManager.LoadScene(1);
            Engine.Run(2f);
            Assert.StartsWith("clicked", Commands.Click("daily challenge complete notification(Clone)/ok"));
            Engine.Run(1f);
            Assert.NotNull(Commands.Find("legend chest notification(Clone)"));
        }

        // A run that takes the Hero to level 10 meets the Monk's starting challenge: the Monk is revealed (not unlocked),
        // and analytics log the character reward, the challenge and the reveal.
        [Fact]
        public void RunReachingAStartingChallengesGoalRevealsItsCharacter()
        {
            var events = new List<string>();
            Application.LogCallback log = (text, trace, type) => { if (text.StartsWith("[Analytics] c")) events.Add(text); };
            Application.logMessageReceived += log;
            Run(save => save.GetCurrentCharacter().AddXp(save.GetCurrentCharacter().GetLevelTotalXpRequired(10) - 1));
            Application.logMessageReceived -= log;
            Save s = Storage.instance.save;
            Assert.True(s.IsCharacterRevealed(Character.Monk));
            Assert.False(s.HasCharacter(Character.Monk));
            // Character select tells of the reveal, and the challenge is cleared from the written save, so it is told once.
            SceneManager.LoadScene(1);
            Engine.Run(6f);
            Assert.Contains("notification(Clone)/text: \"New hero revealed: <color='#44ee44'>Monk</color>!\"", Commands.Show());
            Assert.Null(WrittenSave().GetCharacterRevealChallenge((int)Character.Monk));
            Assert.False(s.IsCharacterRevealed(Character.Sumo));
            Assert.Equal(new[] { "[Analytics] character_unlocked {character=Monk}", "[Analytics] challenge_complete {type=CharacterLvlChallenge}",
                "[Analytics] character_revealed {character=Monk}" }, events);
        }

        // Active XP and coin boosts (x1 each) double the run's XP and gold; ones that have run out add nothing.
        [Fact]
        public void ActiveBoostsMultiplyTheRunsXpAndGoldUntilTheyRunOut()
        {
            int gold = 0;
            Player player = Run(save =>
            {
                gold = save.currency;
                foreach (Boost.Type type in new[] { Boost.Type.XP, Boost.Type.Coin })
                {
                    save.AddBoost(new Boost(type, TimeSpan.FromHours(1), 1f));
                    save.AddBoost(new Boost(type, TimeSpan.Zero, 5f));
                }
            });
            Assert.True(player.points > 0 && player.coins > 0);
            Assert.Equal(2 * player.points, Storage.instance.save.GetCurrentCharacter().xp);
            Assert.Equal(gold + 2 * player.coins, Storage.instance.save.currency);
        }
    }
}
