using Host;
using Noodle.Gdpr;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    public class StartTests : GameTest
    {
        // A first start: the splash, then character select with the consent popup, answered through its button.
        // The applicability answer is cached beforehand (as a finished check leaves it), because Gdpr.IsInitialized
        // stays set from earlier tests in this process.
        [Theory, InlineData("yes", true), InlineData("no", false)]
        public void FirstStartReachesCharacterSelectAndKeepsTheConsentAnswer(string button, bool allowed)
        {
            Gdpr.IsGdprApplicable = true;
            Program.Start(null);
            Engine.Run(6);
            Assert.Equal(BaseScene.Scene.CharacterSelect, BaseScene.currentScene);
            Assert.Equal("clicked GdprConsentPopupWindow(Clone)/" + button, Commands.Click("GdprConsentPopupWindow(Clone)/" + button));
            Engine.Run(1);
            Assert.Null(Commands.Find("GdprConsentPopupWindow(Clone)"));
            Assert.True(SplashScene.instance == null);
            Assert.True(Storage.instanceExists && SettingsPanel.instanceExists && CharacterPrefabs.instanceExists && i18n.instanceExists
                && SoundEffects.instanceExists && NotificationPanel.instanceExists && Stepper.defaultStepper != null);
            Assert.Equal(allowed, Gdpr.IsTrackingAllowed);
        }
    }
}
