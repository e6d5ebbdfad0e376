/*
 * Drives a fresh game start through the consent popup, the tutorial and the first free unlock. It
 * then checks that unlocking a character takes its cost from the saved gold only when the gold
 * covers it. When the gold does not cover it, the selection and the gold are left as they were.
 */
using Host;
using Noodle.Gdpr;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    public class SelectTests : GameTest
    {
        /// <summary>
        /// The click reply must start with "clicked", so a button the command host does not report
        /// as clicked fails the test at that step.
        /// </summary>
        static void Press(string path) { Assert.StartsWith("clicked", Commands.Click(path)); }

        // A first start past the popup and the tutorial, the Hero unlocked; then with 600 gold and Amazon (500) and
        // Wizard (750) revealed: Amazon is unlocked, Wizard stays locked.
        [Fact]
        public void UnlockTakesTheCostOnlyWhenAffordable()
        {
            // Caching applicability as true makes the consent popup appear, so the test can answer
            // it through its yes button.
            Gdpr.IsGdprApplicable = true;
            Program.Start(null);
            Engine.Run(6);
            Press("GdprConsentPopupWindow(Clone)/yes");
            Engine.Run(3);
            Assert.StartsWith("tapped", Commands.Click("ui/tutorial/screen left"));
            Engine.Run(2);
            Press("ui/unlock panel/start unlock");
            Press("ui/unlock panel/unlock");
            Engine.Run(1);
            Save save = Storage.instance.save;
            Assert.True(save.HasCharacter(Character.Hero));
            // Worked numbers: 600 covers Amazon's 500 and leaves 100, and 100 is short of Wizard's
            // 750.
            save.Deposit(600, true, false);
            save.RevealCharacter(Character.Amazon);
            save.RevealCharacter(Character.Wizard);

            // J and half a second of engine time bring the next revealed character up for the
            // unlock panel: Amazon on this press, Wizard on the later one.
            Input.PressKey(KeyCode.J);
            Engine.Run(0.5f);
            Press("ui/unlock panel/start unlock");
            Press("ui/unlock panel/unlock");
            Assert.True(save.HasCharacter(Character.Amazon));
            Assert.Equal(Character.Amazon, save.currentCharacter);
            Assert.Equal(100, save.currency);
            Engine.Run(1);

            Input.PressKey(KeyCode.J);
            Engine.Run(0.5f);
            Press("ui/unlock panel/start unlock");
            Press("ui/unlock panel/unlock");
            // The refused unlock keeps Amazon selected and the gold at 100.
            Assert.False(save.HasCharacter(Character.Wizard));
            Assert.Equal(Character.Amazon, save.currentCharacter);
            Assert.Equal(100, save.currency);
        }
    }
}
