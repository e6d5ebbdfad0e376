using BelriNia;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    public class BuildTests : GameTest
    {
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
