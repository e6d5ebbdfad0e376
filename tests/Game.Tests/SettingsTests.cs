using System.IO;
using System.Reflection;
using Host;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class SettingsTests : GameTest
    {
        static Text Label(string path) { return Commands.Find(path).GetComponent<Text>(); }
        static AudioPlayer Music() { return GameObject.FindGameObjectWithTag("music").GetComponent<SimpleMusicStepper>().currentAudio; }

        static void Start()
        {
            StartGame();
            Assert.StartsWith("toggled", Commands.Click("settings/menu"));
            Engine.Frame();
        }

        static void Restart()
        {
            Engine.Reset();
            typeof(RealtimeStepper).GetField("applicationIsQuitting", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            Start();
        }

        // From the host's settings panel: Japanese switches i18n's language and font and the panel's texts, music off
        // stops the music; a restart with the same GAME_DATA_DIR keeps both.
        [Fact]
        public void LanguageAndMusicAreRememberedAfterARestart()
        {
            Start();
            Assert.Equal("Settings", Label("settings/panel/title").text);
            Assert.NotNull(Music());
            Assert.StartsWith("toggled", Commands.Click("settings/panel/languages/Japanese"));
            Assert.StartsWith("toggled", Commands.Click("settings/panel/music"));
            Assert.Equal(SystemLanguage.Japanese, i18n.instance.language);
            Assert.Equal("japanese font", i18n.font.name);
            Assert.Equal("設定", Label("settings/panel/title").text);
            Assert.Equal("音楽", Label("settings/panel/music/label").text);
            Assert.Same(i18n.font, Label("settings/panel/music/label").font);
            Assert.Null(Music());

            Restart();
            Assert.Equal(SystemLanguage.Japanese, i18n.instance.language);
            Assert.Equal("設定", Label("settings/panel/title").text);
            Assert.Equal("japanese font", Label("settings/panel/title").font.name);
            Assert.False(Commands.Find("settings/panel/music").GetComponent<Toggle>().isOn);
            Assert.Null(Music());
        }

        // The next-language button's choice (English to French) is remembered after a restart too.
        [Fact]
        public void NextLanguageIsRememberedAfterARestart()
        {
            Start();
            Assert.StartsWith("clicked", Commands.Click("settings/panel/language"));
            Assert.Equal(SystemLanguage.French, i18n.instance.language);

            Restart();
            Assert.Equal(SystemLanguage.French, i18n.instance.language);
            Assert.Equal("Paramètres", Label("settings/panel/title").text);
        }

        // The D key in ordinary play leaves a started daily challenge as it is.
        [Fact]
        public void DKeyDoesNotCompleteTheDailyChallenge()
        {
            Save save = StartGame();
            Build.Set(save, "_dailyChallenge", new CoinCollectionChallenge(1, new ChallengeRewardChest(Chest.Type.Brown, 1)));
            Input.PressKey(KeyCode.D);
            Engine.Frame();
            Assert.False(save.dailyChallenge.complete);
            Assert.Equal(0, save.brownChests);
        }

        // A cloud copy with more progress, taken when the app regains focus after the start, reloads character select
        // with its gold.
        [Fact]
        public void CloudRestoreAfterTheStartReloadsCharacterSelect()
        {
            StartGame().Deposit(500, true, false);
            Storage.instance.Write();
            string cloud = Path.Combine(Application.dataDirectory, "cloud");
            Directory.Move(cloud, cloud + " kept");
            Storage.instance.Reset();
            Directory.Delete(cloud, true);
            Directory.Move(cloud + " kept", cloud);
            var scene = Object.FindObjectOfType<CharacterSelectScene>();

            Object.FindObjectOfType<App>().gameObject.SendMessage("OnApplicationFocus", true, SendMessageOptions.RequireReceiver);
            Engine.Run(2f);
            Assert.True(scene == null);
            Assert.Equal("500", Label("ui/gold").text);
        }
    }
}
