using System;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    // Items and buffs of the host's skill trees, bought in the save (CharacterStats) and used in a run of the first
    // level, whose start has an enemy ahead on the right and then a coin in the middle.
    public class ItemTests : GameTest
    {
        static Player Run(Character c, Action<CharacterStats> buy)
        {
            return StartRun(c, setup: save => buy(save.GetCurrentCharacter()));
        }

        static void Press(KeyCode key, float seconds = 0.6f)
        {
            Input.PressKey(key);
            Engine.Run(seconds);
        }

        // The first hop starts the charge bar; then it is filled for the special.
        static void Charge(Player player)
        {
            Press(KeyCode.F);
            player.chargeBar.AdjustCharges(3);
        }

        [Fact]
        public void LeapHopsTwoRows()
        {
            Player player = Run(Character.Hero, s => s.IncrementPrimaryAbility());
            Press(KeyCode.Space);
            Assert.Equal(new Index2(0, 2), player.index);
        }

        [Fact]
        public void SpearKillsAnEnemyInItsLane()
        {
            Player player = Run(Character.Amazon, s => { });
            Piece enemy = Object.FindObjectOfType<GameBoardView>().environments[0].pieces.Find(p => p.cellType == Cell.Type.Enemy);
            Object.Instantiate(enemy, Object.FindObjectOfType<GameBoard>().GetCellPosition(new Index2(0, 3)), Quaternion.identity);
            Press(KeyCode.Space, 1f);
            Assert.Equal(1, player.killCount);
            Assert.Equal(new Index2(0, 0), player.index);
        }

        // Time slows for the item's whole duration (5 s, with 0.5 s fades), then comes back.
        [Fact]
        public void SlowTimeHalvesTheTimeScaleForItsDuration()
        {
            Player player = Run(Character.Wizard, s => { });
            Charge(player);
            Press(KeyCode.R, 4.5f);
            Assert.Equal(0.5f, Time.timeScale, 2);
            Engine.Run(1.5f);
            Assert.Equal(1f, Time.timeScale, 2);
        }

        // Fired from the left lane, the missiles home in on the enemies ahead.
        [Fact]
        public void MissilesKillTheEnemiesAhead()
        {
            Player player = Run(Character.Wizard, s => s.IncrementSpecialAbility());
            Charge(player);
            Press(KeyCode.R, 3f);
            Assert.True(player.killCount > 0);
            Assert.Equal(new Index2(-1, 1), player.index);
        }

        // A cub whose first hop meets a wall is finished at once, and is not left among the active cubs.
        [Fact]
        public void CubStoppedByAWallLeavesTheActiveCubs()
        {
            Player player = Run(Character.Panda, s => { });
            var wall = new GameObject("wall");
            wall.AddComponent<SphereCollider>().isTrigger = true;
            wall.AddComponent<Unbreakable>();
            wall.transform.position = Object.FindObjectOfType<GameBoard>().GetCellPosition(new Index2(1, 1));
            Charge(player);
            Press(KeyCode.R);
            Assert.NotNull(Object.FindObjectOfType<PandaCub>());
            Assert.Empty(PandaCub.activeCubs);
        }

        // Teleporting again while the last teleport's strike lasts leaves the player's hit as it was once all ends.
        [Fact]
        public void TeleportResetDuringTheStrikeRestoresTheHit()
        {
            Player player = Run(Character.Monk, s => s.IncrementSpecialAbility());
            var hit = player.GetComponent<HealthEffector>();
            Charge(player);
            Press(KeyCode.R, 1.5f);
            Assert.Equal(-2, hit.healthEffect);
            player.chargeBar.AdjustCharges(3);
            Press(KeyCode.R, 4f);
            Assert.Equal(-1, hit.healthEffect);
        }

        // With the retain-charge buff the backflip costs one charge of its two, and one charge is enough for it.
        [Fact]
        public void CostBuffLetsTheSpecialGoOnTheReducedCost()
        {
            Player player = Run(Character.Hero, s => s.AddBuff(1, 0));
            Press(KeyCode.F);
            player.chargeBar.AdjustCharges(1);
            Press(KeyCode.R);
            Assert.Equal(new Index2(-1, 0), player.index);
            Assert.Equal(0, player.chargeBar.charges);
        }

        // After a kill the lifebar drains slower for a while.
        [Fact]
        public void LifebarBuffSlowsTheDrainAfterAKill()
        {
            Player player = Run(Character.Hero, s => s.AddBuff(0, 1));
            player.lifebar.AddAmount(-0.5f);
            Press(KeyCode.J);
            float life = player.lifebar.progress, rate = player.lifebar.rate;
            Engine.Run(0.3f);
            Assert.True(life - player.lifebar.progress < -rate * 0.3f * 0.8f);
        }

        // The Sumo's big coins, and the Werewolf's coin crit (here sure to proc), each double the coin.
        [Theory, InlineData(Character.Sumo, 0), InlineData(Character.Werewolf, 1)]
        public void BigCoinsDoubleTheCoin(Character c, int buffList)
        {
            Player player = Run(c, s => s.AddBuff(buffList, 0));
            if (player.HasBuff<CoinCrit>() is CoinCrit crit) Build.Set(crit, "probabilityPerCount", 1f);
            Press(KeyCode.J);
            Press(KeyCode.F);
            Assert.Equal(2, Storage.instance.save.currency);
        }

        [Theory, InlineData(true), InlineData(false)]
        public void ShieldBlocksAHit(bool shield)
        {
            Player player = Run(Character.Monk, s => { if (shield) s.AddBuff(0, 0); });
            var hit = new GameObject("hit") { layer = Layers.ENEMY };
            hit.AddComponent<HealthEffector>().healthEffect = -1;
            hit.AddComponent<SphereCollider>().isTrigger = true;
            hit.transform.position = player.transform.position;
            Engine.Run(0.1f);
            Assert.Equal(!shield, player.hasHealth.killed);
            Assert.Null(player.HasBuff<DamageShield>());
        }
    }
}
