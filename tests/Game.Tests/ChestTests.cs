using System.Collections.Generic;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    public class ChestTests : GameTest
    {
        static int Boosts(Save save) { return save.GetActiveBoosts(Boost.Type.XP).Count + save.GetActiveBoosts(Boost.Type.Coin).Count; }

        // Character select's chests button opens the save's one brown chest (its first: rare or better): one reward is
        // applied and written, no chest is left, and the shared reward data keeps its weightings.
        [Fact]
        public void OpeningTheOneBrownChestAppliesOneRewardAndEmptiesTheCount()
        {
            Save save = StartGame();
            save.AddBrownChests(1);
            int gold = save.currency, boosts = Boosts(save), skins = save.GetCharacter(Character.Hero).GetSkinCount();
            float[] weightings = Resources.LoadAll<ChestRewardData>("brown chest rewards").Select(d => d.weighting).ToArray();
            SceneManager.LoadScene(1);
            Engine.Run(2);
            Assert.StartsWith("clicked", Commands.Click("ui/bottom left buttons/chests holder/chests"));
            Engine.Run(1);
            Assert.StartsWith("clicked", Commands.Click("brown chest notification(Clone)/ok"));
            Engine.Run(15);
            ChestRewardData data = Object.FindObjectOfType<ChestNotification>().currentReward.data;
            Assert.NotEqual(ChestReward.Tier.Common, data.tier);
            Assert.False(save.hasChests);
            Assert.Equal(gold + (data is ChestRewardGoldData g ? g.goldAmount : 0), save.currency);
            Assert.Equal(boosts + (data is ChestRewardBoostData ? 1 : 0), Boosts(save));
            Assert.Equal(skins + (data is ChestRewardSkinData ? 1 : 0), save.GetCharacter(Character.Hero).GetSkinCount());
            Assert.Equal(weightings, Resources.LoadAll<ChestRewardData>("brown chest rewards").Select(d => d.weighting));
            Assert.Equal(0, WrittenSave().brownChests);
        }

        // The draw follows the weightings: 1:3 over many draws, and the zero-weight reward never comes.
        [Fact]
        public void WeightedDrawFollowsTheWeightingsAndNeverGivesAZeroWeight()
        {
            var rewards = new[] { 0f, 1f, 3f }.Select(w => { var d = ScriptableObject.CreateInstance<ChestRewardGoldData>(); d.weighting = w; return (ChestRewardData)d; }).ToList();
            var counts = new int[3];
            for (int i = 0; i < 4000; i++) counts[Weighting.RandomWeightedIndex(rewards)]++;
            Assert.Equal(0, counts[0]);
            Assert.InRange(counts[2] / (float)counts[1], 2.6f, 3.4f);
        }

        // The brown chests found in a run (two; the legend one goes to the save) are offered at its end: remove-ads is
        // declined and grants nothing; the watched ad unlocks them and shows the first; a later remove-ads purchase grants
        // nothing more.
        [Fact]
        public void FoundChestsAreOfferedAtTheRunsEndForTheAdOnly()
        {
            Player player = StartRun();
            Piece piece = Object.FindObjectOfType<GameBoardView>().environments[0].pieces.Find(p => p.cellType == Cell.Type.Chest);
            foreach (Chest.Type type in new[] { Chest.Type.Brown, Chest.Type.Legend, Chest.Type.Brown })
            {
                var chest = Object.Instantiate(piece).GetComponent<Chest>();
                Build.Set(chest, "_type", type);
                player.CollectChest(chest);
            }
            Input.PressKey(KeyCode.J);
            Engine.Run(45);
            Save save = Storage.instance.save;
            Assert.StartsWith("clicked", Commands.Click("unlock chests notification(Clone)/remove ads"));
            Assert.NotNull(Commands.Find("error notification(Clone)"));
            Assert.Equal(0, save.brownChests);
            Commands.Click("unlock chests notification(Clone)/ok");
            Assert.Equal(2, save.brownChests);
            Assert.NotNull(Commands.Find("brown chest notification(Clone)"));
            UnityPurchasing.TestApprovePurchase(IAPManager.instance, IAPManager.REMOVE_ADS.id);
            Assert.Equal(2, save.brownChests);
        }

        // A ready free chest is announced on entering character select; the notification marks the save notified, and its
        // ok opens the shop.
        [Fact]
        public void FreeChestNotificationTakesThePlayerToTheShop()
        {
            Save save = StartGame();
            Build.Set(save, "previousFreeChestTime", System.DateTime.Now.AddMinutes(-7));
            SceneManager.LoadScene(1);
            Engine.Run(2);
            Assert.True(save.notifiedOfFreeChest);
            Assert.StartsWith("clicked", Commands.Click("free chest notification(Clone)/ok"));
            Engine.Run(3);
            Assert.Equal(BaseScene.Scene.Shop, BaseScene.currentScene);
        }
    }
}
