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
            // A quarter second into the half-second tween, x must be at least 0.5 and at most 2.5
            // on its way to 3.
            Assert.InRange(mover.transform.position.x, 0.5f, 2.5f);
            Engine.Run(1f);

            Assert.Equal(new Vector3(3, 0, 2), mover.transform.position);
            Assert.Equal(1, completed);
        }

        // Another stepper going away leaves the default stepper dropping its scene's tweens when the next scene wakes.
        [Fact]
        public void DefaultStepperDropsTheLastSceneTweensWhenAnotherStepperIsGone()
        {
            DefaultStepper();
            Stepper stepper = Stepper.defaultStepper;
            var other = new GameObject("other stepper");
            other.AddComponent<Stepper>();
            Object.Destroy(other);
            Engine.Frame();

            new GameObject("mover").moveTo(Vector3.one, 5f);
            new GameObject("scene").AddComponent<BaseScene>();

            Assert.Equal(0, stepper.count);
        }
    }
}
