// Stand-in for Google Play Games' saved games: ISavedGameMetadata, and CloudSaveStore (stand-in API) keeping each saved game as files under $GAME_DATA_DIR/cloud.
using System.IO;
using UnityEngine;
using GooglePlayGames.BasicApi.SavedGame;

namespace GooglePlayGames.BasicApi.SavedGame
{
    public interface ISavedGameMetadata
    {
        string Filename { get; }
        string Description { get; }
    }
}

namespace GooglePlayGames
{
    public static class CloudSaveStore
    {
        class Metadata : ISavedGameMetadata
        {
            public string Filename { get; set; }
            public string Description { get; set; }
        }

        static string Folder { get { return Path.Combine(Application.dataDirectory, "cloud"); } }

        public static bool TryRead(string name, out byte[] data, out ISavedGameMetadata meta)
        {
            string path = Path.Combine(Folder, name + ".data");
            if (!File.Exists(path))
            {
                data = null;
                meta = null;
                return false;
            }
            data = File.ReadAllBytes(path);
            string descriptionPath = Path.Combine(Folder, name + ".meta");
            meta = new Metadata { Filename = name, Description = File.Exists(descriptionPath) ? File.ReadAllText(descriptionPath) : null };
            Debug.Log("[Play Games] Read saved game " + name + " (" + data.Length + " bytes, " + meta.Description + ")");
            return true;
        }

        public static void Write(string name, byte[] data, string description)
        {
            Directory.CreateDirectory(Folder);
            string path = Path.Combine(Folder, name + ".data");
            File.WriteAllBytes(path + ".tmp", data);
            File.Move(path + ".tmp", path, true);
            File.WriteAllText(Path.Combine(Folder, name + ".meta"), description ?? string.Empty);
            Debug.Log("[Play Games] Wrote saved game " + name + " (" + data.Length + " bytes, " + description + ")");
        }
    }
}
