// Stand-in for Google Play Games' saved games: the client that PlayGamesPlatform.Instance.SavedGame gives (the plugin's
// ISavedGameClient) and the types its calls take. A saved game is kept as files under $GAME_DATA_DIR/cloud, NAME.data
// for its bytes and NAME.meta for its description; every request succeeds and answers at once, and a saved game not
// yet written opens with no data.
using System;
using System.IO;
using UnityEngine;

namespace GooglePlayGames.BasicApi
{
    public enum DataSource { ReadCacheOrNetwork }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    public enum ConflictResolutionStrategy { UseMostRecentlySaved }

    /// <summary>
    /// Success is the only status here; the plugin's enum also has errors such as a timeout or
    /// failed authentication.
    /// </summary>
    public enum SavedGameRequestStatus { Success }

    public interface ISavedGameMetadata
    {
        string Filename { get; }
        string Description { get; }
    }

    public struct SavedGameMetadataUpdate
    {
        internal string description;

        public class Builder
        {
            SavedGameMetadataUpdate update;

            public Builder WithUpdatedDescription(string description)
            {
                update.description = description;
                return this;
            }

            public SavedGameMetadataUpdate Build()
            {
                return update;
            }
        }
    }

    public class SavedGameClient
    {
        class Metadata : ISavedGameMetadata
        {
            public string Filename { get; set; }
            public string Description { get; set; }
        }

        static string PathOf(string filename, string extension)
        {
            return Path.Combine(Application.dataDirectory, "cloud", filename + extension);
        }

        public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy strategy,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            // The source and strategy are ignored here; the plugin uses them to choose where to
            // read and how to settle conflicting copies.
            string descriptionPath = PathOf(filename, ".meta");
            callback(SavedGameRequestStatus.Success, new Metadata { Filename = filename, Description = File.Exists(descriptionPath) ? File.ReadAllText(descriptionPath) : null });
        }

        public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> callback)
        {
            string path = PathOf(metadata.Filename, ".data");
            byte[] data = new byte[0];
            if (File.Exists(path))
            {
                data = File.ReadAllBytes(path);
                Debug.Log("[Play Games] Read saved game " + metadata.Filename + " (" + data.Length + " bytes, " + metadata.Description + ")");
            }
            callback(SavedGameRequestStatus.Success, data);
        }

        public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate update, byte[] data, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            string path = PathOf(metadata.Filename, ".data");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, data);
            File.WriteAllText(PathOf(metadata.Filename, ".meta"), update.description ?? string.Empty);
            Debug.Log("[Play Games] Wrote saved game " + metadata.Filename + " (" + data.Length + " bytes, " + update.description + ")");
            callback(SavedGameRequestStatus.Success, new Metadata { Filename = metadata.Filename, Description = update.description });
        }
    }
}
