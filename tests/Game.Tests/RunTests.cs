using System.Collections.Generic;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    public class RunTests : GameTest
    {
        static void Hop(KeyCode key)
        {
            Input.PressKey(key);
            Engine.Run(0.6f);
        }

        [Fact]
        public void HopsKillCollectAndDeathScores()
        {
            Player player = StartRun();
            Save save = Storage.instance.save;
            int gold = save.currency;

            // The first level's start section: an enemy ahead on the right, then a coin in the middle.
            Hop(KeyCode.J);
            Assert.Equal(new Index2(1, 1), player.calculatedIndex);
            Assert.True(player.points > 0);
            Hop(KeyCode.F);
            Assert.Equal(new Index2(0, 2), player.calculatedIndex);
            Assert.Equal(gold + 1, save.currency);

            // The death screen's counts run without an error (its XP bar ticks as its text changes).
            var errors = new List<string>();
            Application.LogCallback log = (text, trace, type) => { if (type == LogType.Exception) errors.Add(text); };
            Application.logMessageReceived += log;
            Engine.Run(40f);
            Application.logMessageReceived -= log;
            Assert.Empty(errors);
            Assert.True(player.hasHealth.killed);
            Assert.Equal(player.points.ToString(), Commands.Find("score view/score").GetComponent<Text>().text);
            Assert.Equal(player.points, WrittenSave().GetHighScore(Save.ScoreType.Score).amount);
        }

        [Fact]
        public void FirstRunIsTheTutorialAndFinishingItHandsTheControlsBack()
        {
            Player player = StartRun(completedTutorial: false);
            // A hop the prompt does not ask for is refused; the tutorial level's enemies lie on its three hops and its weapon move.
            foreach (KeyCode key in new[] { KeyCode.F, KeyCode.J, KeyCode.F, KeyCode.J, KeyCode.Space })
                Hop(key);
            Engine.Run(1f);
            Assert.True(Storage.instance.save.completedTutorial);
            Assert.Equal(4, player.killCount);
            Hop(KeyCode.F);
            Assert.Equal(new Index2(0, 5), player.calculatedIndex);
        }

        // A view that never had a player (as the hex's frog view before SetPlayer) stops its scale tween when destroyed.
        [Fact]
        public void ViewWithNoPlayerStopsItsTweenWhenDestroyed()
        {
            DefaultStepper();
            PlayerView view;
            using (Engine.Prefabs()) { var go = Build.Obj("view"); view = Build.Add<PlayerView>(go, ("standModels", new[] { Build.Obj("stand", go) })); }
            Engine.Awaken(view.gameObject);
            view.ScaleToSize(2f, 1f);
            Object.Destroy(view.gameObject);
            Engine.Frame();
            Assert.False(((BelriNia.Tween)Build.Get(view, "scaleTween")).isRunning);
        }

        // A hop off the right edge is redirected to the left lane, and the move ends where it is headed.
        [Fact]
        public void HopOffTheEdgeEndsInTheOtherLane()
        {
            Player player = StartRun();
            Hop(KeyCode.J);
            Input.PressKey(KeyCode.J);
            Engine.Run(0.3f);
            Assert.Equal(new Index2(-1, 2), player.moveEnd);
        }

        // A gesture that listens to finger 1 only raises the swipe that finger makes.
        [Fact]
        public void SwipeOfTheListedFingerIsRaised()
        {
            StartGame();
            SwipeGesture gesture;
            using (Engine.Prefabs()) gesture = Build.Add<SwipeGesture>(Build.Obj("swipe"), ("fingerIds", new[] { 1 }));
            Engine.Awaken(gesture.gameObject);
            SwipeGesture.Direction swiped = 0;
            gesture.onSwipe += (v, d) => swiped = d;
            for (int i = 0; i < 6; i++)
                Input.QueueTouch(new Touch { fingerId = 1, position = new Vector2(100, 100 + 60 * i), phase = i == 0 ? TouchPhase.Began : i == 5 ? TouchPhase.Ended : TouchPhase.Moved });
            Engine.Run(0.2f);
            Assert.Equal(SwipeGesture.Direction.Up, swiped);
        }

        // Spending a charge from a full bar with the progress kept leaves one charge fewer.
        [Fact]
        public void SpendingAChargeFromAFullBarLeavesOneFewer()
        {
            Player player = StartRun();
            Hop(KeyCode.F);
            player.chargeBar.AdjustCharges(3);
            player.chargeBar.AdjustCharges(-1, true);
            Assert.Equal(2, player.chargeBar.charges);
        }
    }
}
