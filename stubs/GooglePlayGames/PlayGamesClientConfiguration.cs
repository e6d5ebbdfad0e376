// Stand-in for Google Play Games' GooglePlayGames.BasicApi.PlayGamesClientConfiguration and its Builder.
namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
        public static readonly PlayGamesClientConfiguration DefaultConfiguration = new Builder().Build();

        /// <summary>
        /// Keeps only the saved-games switch; the plugin's configuration holds further settings,
        /// such as scopes.
        /// </summary>
        readonly bool mEnableSavedGames;

        PlayGamesClientConfiguration(Builder builder)
        {
            mEnableSavedGames = builder.enableSavedGames;
        }

        public bool EnableSavedGames { get { return mEnableSavedGames; } }

        public class Builder
        {
            internal bool enableSavedGames;

            public Builder EnableSavedGames()
            {
                enableSavedGames = true;
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration(this);
            }
        }
    }
}
