using System.IO;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    public class PieceTests : GameTest
    {
        // A run of one level whose start section holds the given cells (centred lanes) in the given environment, read
        // from the editor sections folder as the settings' "use editor sections" makes the game do.
        static Player Run(int environment, params (int x, int y, Cell cell)[] cells)
        {
            return StartRun(setup: save =>
            {
                var level = new LevelV2("test", 20, environment) { startSection = new BoardSectionV2("start", 16) { canShiftX = false } };
                foreach (var c in cells) level.startSection[new Index2(c.x + 1, c.y)] = c.cell;
                level.sections.Add(new BoardSectionV2("empty", 4));
                level.Save(Path.Combine(Application.persistentDataPath, "sections"));
                PlayerPrefs.SetInt("use_editor_sections", 1);
            });
        }

        // Pieces built with the first rows miss the player's move events (it is found in their Start), so the thrower
        // stands past them.
        [Fact]
        public void ThrowerThrowsAtTheCellThePlayerHopsInto()
        {
            Player player = Run(0, (1, 14, new ProjectileEnemyCell()));
            string killer = null;
            player.hasHealth.onKilled += e => killer = e.name;
            for (int i = 0; i < 9; i++) { Input.PressKey(KeyCode.Space); Engine.Run(0.45f); }
            Assert.Null(Object.FindObjectOfType<Projectile>());
            Input.PressKey(KeyCode.J);
            Engine.Run(0.3f);
            Assert.NotNull(Object.FindObjectOfType<Projectile>());
            Engine.Run(1f);
            Assert.Equal("rock(Clone)", killer);
        }

        [Fact]
        public void RhythmTrapHurtsOnlyOnItsBeat()
        {
            var trap = new RhythmTrapCell();
            trap.onBeats[4] = true;
            Player player = Run(0, (1, 1, trap));
            int beat = -1;
            RhythmToggle.beatList.AddBeatListener(b => beat = (int)b.beat);
            for (int i = 0; i < 600 && beat != 0; i++) Engine.Frame();
            string killer = null;
            player.hasHealth.onKilled += e => killer = e.name;
            Input.PressKey(KeyCode.J);
            Engine.Run(0.6f);
            Assert.Equal(new Index2(1, 1), player.index);
            Assert.Null(killer);
            for (int i = 0; i < 600 && beat != 5; i++) Engine.Frame();
            Assert.Equal("spikes", killer);
        }

        [Fact]
        public void CastleWallBouncesAHopBackToItsLane()
        {
            Player player = Run(1, (1, 1, new SlopeCell()));
            Input.PressKey(KeyCode.J);
            Engine.Run(1.2f);
            Assert.Equal(new Index2(0, 2), player.index);
        }

        [Fact]
        public void PickupsAreCollected()
        {
            Player player = Run(0, (1, 1, new ItemCell()), (0, 2, new CoinCell()));
            int gold = Storage.instance.save.currency;
            Input.PressKey(KeyCode.J);
            Engine.Run(0.6f);
            Assert.NotNull(player.HasBuff<BigCoinBuff>());
            Input.PressKey(KeyCode.F);
            Engine.Run(0.6f);
            Assert.Equal(gold + 2, Storage.instance.save.currency);
            // A health pickup placed ahead by the piece spawner is taken the same way.
            Object.FindObjectOfType<PieceSpawner>().SpawnHealthPickup(Object.FindObjectOfType<GameBoard>().GetCellPosition(new Index2(1, 3)));
            Engine.Run(0.1f);
            int count = HealthPickup.currentCount;
            Input.PressKey(KeyCode.J);
            Engine.Run(0.6f);
            Assert.Equal(count - 1, HealthPickup.currentCount);
        }

        // A shield of three health keeps its wall after the first hit and drops it when a later hit leaves it at 1.
        [Fact]
        public void ShieldDropsItsWallWhenALaterHitLeavesItAtOne()
        {
            Player player = Run(0, (1, 3, new ShieldEnemyCell()));
            var shield = Object.FindObjectOfType<ShieldEnemy>();
            shield.hasHealth.maxHealth = shield.hasHealth.health = 3;
            var hit = player.GetComponent<HealthEffector>();
            shield.hasHealth.EffectHealth(-1, hit);
            Engine.Frame();
            Assert.True(shield.moveEffector != null);
            shield.hasHealth.EffectHealth(-1, hit);
            Engine.Frame();
            Assert.True(shield.moveEffector == null);
        }

        // A board left behind by a scene load no longer records the next scene's kills.
        [Fact]
        public void BoardOfAnUnloadedSceneStopsRecordingKills()
        {
            Run(0, (1, 1, new EnemyCell()));
            var old = Object.FindObjectOfType<GameBoard>();
            SceneManager.LoadScene(2);
            Engine.Run(2f);
            int overrides = old.cellOverrides.Count;
            Input.PressKey(KeyCode.J);
            Engine.Run(0.6f);
            Assert.Equal(1, Object.FindObjectOfType<Player>().killCount);
            Assert.Equal(overrides, old.cellOverrides.Count);
        }

        // A finite board has no level past its last row, where the view stops filling.
        [Fact]
        public void FiniteBoardHasNoLevelPastItsEnd()
        {
            var go = new GameObject("board");
            go.SetActive(false);
            var board = go.AddComponent<GameBoardFinite>();
            board.width = 3;
            board.length = 4;
            go.SetActive(true);
            Assert.Null(board.GetLevelAtRow(4));
        }

        [Fact]
        public void GhostFromABrokenGraveChasesThePlayer()
        {
            Player player = Run(0, (1, 1, new ChaserTrapCell()));
            string killer = null;
            player.hasHealth.onKilled += e => killer = e.name;
            foreach (KeyCode key in new[] { KeyCode.J, KeyCode.F, KeyCode.J })
            {
                Input.PressKey(key);
                Engine.Run(0.5f);
            }
            Engine.Run(5f);
            Assert.Equal("ghost(Clone)", killer);
        }
    }
}
