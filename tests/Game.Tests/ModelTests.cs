/*
 * Checks the save model and Storage persistence without starting the game. A bare Storage is built
 * on a singletons object, its save is changed and written, and Engine.Reset drops the objects. A
 * new Storage then reads what the file in this test's data dir holds. Other tests cover starting
 * challenges and character reveals, buff levels, the write made before a scene load, and restoring
 * a cloud copy.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    public class ModelTests : GameTest
    {
        static Storage NewStorage()
        {
            // Each call adds a fresh Storage. The first test shows that the newest one becomes
            // Storage.instance.
            return new GameObject("singletons").AddComponent<Storage>();
        }

        [Fact]
        public void GoldWrittenThroughStorageIsThereAfterANewStorageLoads()
        {
            Storage first = NewStorage();
            first.save.Deposit(120, true, false);
            first.Write();
            // Reset clears the engine, but the written save file stays in the data dir.
            Engine.Reset();

            Storage loaded = NewStorage();

            Assert.Same(loaded, Storage.instance);
            Assert.Equal(120, loaded.save.currency);
            // A save that was just loaded carries no pending significant changes.
            Assert.False(loaded.save.hasSignificantChanges);
        }

        [Fact]
        public void NewSaveHoldsStartingChallengesAndRevealsOnlyUnrewardedCharacters()
        {
            Save save = NewStorage().save;
            save.UpdateTo1_1();

            // Each starting challenge rewards a character. The save must list the same characters
            // in the same order and keep them hidden.
            var rewarded = Challenges.STARTING_CHALLENGES.Select(c => ((CharacterReward)c.reward).character).ToArray();
            Assert.Equal(rewarded, save.challenges.Select(c => ((CharacterReward)c.reward).character));
            Assert.True(save.IsCharacterRevealed(Character.Hero));
            Assert.All(rewarded, c => Assert.False(save.IsCharacterRevealed(c)));
            Assert.NotNull(save.GetCharacterRevealChallenge((int)Character.Amazon));
        }

        // HasBuff counts from 1 while the stored buff level counts from 0: the first buff bought is owned, the second not.
        [Fact]
        public void FirstBuffBoughtIsOwnedAndNoMore()
        {
            var stats = new CharacterStats();
            stats.AddBuff(0, 0);
            Assert.True(stats.HasBuff(0, 1));
            Assert.False(stats.HasBuff(0, 2));
            Assert.False(stats.HasBuff(1, 1));
        }

        [Fact]
        public void SaveWithSignificantChangesIsWrittenBeforeASceneLoads()
        {
            // Scene 1 is registered with an empty loader so App.LoadScene has a target.
            SceneManager.RegisterScene(1, "next", () => { });
            GameObject singletons = NewStorage().gameObject;
            singletons.AddComponent<AutoSave>();
            // Half a second lets AutoSave start before the deposit.
            Engine.Run(0.5f);
            Save save = Storage.instance.save;
            save.Deposit(75, true, false);
            Engine.Run(1f);
            Assert.True(save.hasSignificantChanges);

            // Loading the scene writes the save first. That clears hasSignificantChanges and
            // leaves 75 in the file for a new Storage after Reset.
            App.LoadScene(1, false);

            Assert.False(save.hasSignificantChanges);
            Engine.Reset();
            Assert.Equal(75, NewStorage().save.currency);
        }

        [Fact]
        public void CloudCopyWithMoreProgressWinsOverTheLocalOne()
        {
            Social.localUser.Authenticate(null);
            Storage cloud = NewStorage();
            cloud.save.Deposit(500, true, false);
            cloud.Write();
            Engine.Reset();
            // The local file is removed after the 500-coin write. The 500 that RestoreFromCloud
            // brings back can therefore only come from the copy that Write made while the user was
            // authenticated.
            File.Delete(Path.Combine(Application.persistentDataPath, "save.dat"));
            Storage local = NewStorage();
            local.save.Deposit(50, true, false);

            local.RestoreFromCloud();

            Assert.Equal(500, local.save.currency);
            Assert.False(local.save.hasSignificantChanges);
        }
    }
}
