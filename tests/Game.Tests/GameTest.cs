using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.StandIn;
using Object = UnityEngine.Object;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    // Each test starts from an empty engine with its own GAME_DATA_DIR.
    public abstract class GameTest : IDisposable
    {
        protected readonly string dataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

        protected GameTest()
        {
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
            Engine.Reset();
            Engine.rethrowExceptions = false;
        }

        // Game statics outlive Engine.Reset (which destroys the RealtimeStepper, and so flags the app as quitting):
        // leave them as a new launch finds them.
        public void Dispose()
        {
            Engine.Reset();
            typeof(Noodle.Gdpr.Gdpr).GetProperty("IsInitialized").SetValue(null, false);
            typeof(RealtimeStepper).GetField("applicationIsQuitting", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            try { Directory.Delete(dataDir, true); } catch (IOException) { }
        }

        // From the host's start, with no consent to ask (GDPR found not applicable), to character select, with a save
        // that owns the character as its current one.
        protected static Save StartGame(Character character = Character.Hero)
        {
            Noodle.Gdpr.Gdpr.IsGdprApplicable = false;
            Host.Program.Start(null);
            Engine.Run(6f);
            Save save = Storage.instance.save;
            save.AddCharacter(character);
            save.SetCurrentCharacter(character);
            return save;
        }

        // Then a run (scene 2) with a save that setup prepares.
        protected static Player StartRun(Character character = Character.Hero, bool completedTutorial = true, Action<Save> setup = null)
        {
            Save save = StartGame(character);
            save.completedTutorial = completedTutorial;
            setup?.Invoke(save);
            UnityEngine.SceneManagement.SceneManager.LoadScene(2);
            Engine.Run(2f);
            return Object.FindObjectOfType<Player>();
        }

        // The save as the game last wrote it to its file.
        protected static Save WrittenSave()
        {
            using (var file = File.OpenRead(Path.Combine(Application.persistentDataPath, "save.dat")))
                return (Save)new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Deserialize(file);
        }

        protected static GameObject DefaultStepper()
        {
            var go = new GameObject("default stepper") { tag = "default stepper" };
            go.AddComponent<Stepper>();
            return go;
        }
    }
}
