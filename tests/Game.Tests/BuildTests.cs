using System.IO;
using BelriNia;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    public class BuildTests : GameTest
    {
        [Fact]
        public void LevelFileKeepsPaintedCells()
        {
            var level = new LevelV2("01", 40, 0);
            var section = new BoardSectionV2("1", 6) { weighting = 2f };
            section[new Index2(0, 1)] = new EnemyCell();
            section[new Index2(2, 5)] = new CoinCell { probability = 0.5f };
            level.sections.Add(section);
            level.Save(dataDir);

            LevelV2 loaded = LevelV2.Load(Path.Combine(dataDir, "01.txt"));

            BoardSectionV2 back = loaded.sections[0];
            Assert.Equal(new Index2(3, 6), back.size);
            Assert.IsType<EnemyCell>(back[0, 1]);
            Assert.IsType<CoinCell>(back[2, 5]);
            Assert.Equal(0.5f, back[2, 5].probability);
            Assert.Null(back[1, 1]);
            Assert.Equal(40, loaded.length);
        }

        [Fact]
        public void MoveToTweenReachesTargetThroughDefaultStepper()
        {
            DefaultStepper();
            var mover = new GameObject("mover");
            int completed = 0;

            mover.moveTo(new Vector3(3, 0, 2), 0.5f, null, () => completed++);
            Engine.Run(0.25f);
            Assert.InRange(mover.transform.position.x, 0.5f, 2.5f);
            Engine.Run(1f);

            Assert.Equal(new Vector3(3, 0, 2), mover.transform.position);
            Assert.Equal(1, completed);
        }
    }
}
