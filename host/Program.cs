/*
 * Runs the game from a console. Main fixes the culture and calls Start, which registers the scenes
 * for the chosen mode, runs the game's load-time initializers around the loading of scene 0, and
 * then reads commands. It passes each line to Commands.Run until input ends, a quit is requested,
 * or Run returns false.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.StandIn;

namespace Host
{
    // Plays Unity's part: builds the scenes in code, runs the frame loop and reads one command a line.
    public static class Program
    {
        public static int Main(string[] args)
        {
            // The invariant culture keeps number parsing and formatting the same on every machine.
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            Start(args.FirstOrDefault());
            string line;
            // The loop stops on end of input, a requested quit, or Commands.Run returning false.
            while (!Engine.quitRequested && (line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                // Blank lines and lines starting with # are skipped; every other line is echoed
                // before it runs.
                if (line.Length == 0 || line.StartsWith("#")) continue;
                Console.WriteLine("> " + line);
                if (!Commands.Run(line)) break;
            }
            return 0;
        }

        // Builds the scenes of the chosen start, runs the game's [RuntimeInitializeOnLoadMethod] methods and loads scene 0.
        public static void Start(string mode)
        {
            Scenes.Register(mode);
            RunInitializers(RuntimeInitializeLoadType.BeforeSceneLoad);
            UnityEngine.SceneManagement.SceneManager.LoadScene(0);
            // Scene 0 is built here, before the AfterSceneLoad initializers run.
            Engine.LoadPendingScenes();
            RunInitializers(RuntimeInitializeLoadType.AfterSceneLoad);
        }

        static void RunInitializers(RuntimeInitializeLoadType when)
        {
            // Scans every type in the assembly that holds BaseScene, including non-public static
            // methods.
            foreach (Type t in typeof(BaseScene).Assembly.GetTypes())
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    var a = m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
                    // Methods marked with the attribute are invoked without arguments, and only
                    // those whose load type matches the current phase.
                    if (a != null && a.loadType == when) m.Invoke(null, null);
                }
        }
    }
}
