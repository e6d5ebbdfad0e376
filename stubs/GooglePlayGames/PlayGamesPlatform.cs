// Stand-in for Google Play Games' GooglePlayGames.PlayGamesPlatform (sign-in goes through UnityEngine.Social's local player)
// with its saved-game client.
using UnityEngine;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        static PlayGamesPlatform sInstance;

        readonly PlayGamesClientConfiguration mConfiguration;

        PlayGamesPlatform(PlayGamesClientConfiguration configuration)
        {
            mConfiguration = configuration;
        }

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (sInstance == null)
                {
                    sInstance = new PlayGamesPlatform(PlayGamesClientConfiguration.DefaultConfiguration);
                }
                return sInstance;
            }
        }

        public SavedGameClient SavedGame { get; } = new SavedGameClient();

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            sInstance = new PlayGamesPlatform(configuration);
            Debug.Log("[Play Games] InitializeInstance (saved games " + (configuration.EnableSavedGames ? "enabled" : "disabled") + ")");
        }

        public static PlayGamesPlatform Activate()
        {
            // Only logs and returns the instance; the plugin's Activate also sets Social.Active to
            // it, which this stub leaves unchanged.
            Debug.Log("[Play Games] Activate (saved games " + (Instance.mConfiguration.EnableSavedGames ? "enabled" : "disabled") + ")");
            return Instance;
        }
    }
}
