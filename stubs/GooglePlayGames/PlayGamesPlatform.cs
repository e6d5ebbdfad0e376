// Stand-in for Google Play Games' GooglePlayGames.PlayGamesPlatform (sign-in goes through UnityEngine.Social's local player).
using UnityEngine;
using GooglePlayGames.BasicApi;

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

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            if (sInstance != null)
            {
                Debug.LogWarning("[Play Games] PlayGamesPlatform already initialized. Ignoring this call.");
                return;
            }
            sInstance = new PlayGamesPlatform(configuration);
            Debug.Log("[Play Games] InitializeInstance (saved games " + (configuration.EnableSavedGames ? "enabled" : "disabled") + ")");
        }

        public static PlayGamesPlatform Activate()
        {
            Debug.Log("[Play Games] Activate (saved games " + (Instance.mConfiguration.EnableSavedGames ? "enabled" : "disabled") + ")");
            return Instance;
        }
    }
}
