// Stand-in for the Google Play Games plug-in: PlayGamesPlatform becomes the Social platform when activated; sign-in and
// achievements go through the stand-in's Social platform (sign-in succeeds under the environment variable SOCIAL_USER).
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform : Local
    {
        static PlayGamesPlatform instance;
        static PlayGamesPlatform() { Host.Resetting += () => { instance = null; DebugLogEnabled = false; }; }

        public static bool DebugLogEnabled { get; set; }

        /// <summary>Makes the platform; a second call is ignored with a warning.</summary>
        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            if (instance != null) { Debug.LogWarning("PlayGamesPlatform already initialized. Ignoring this call."); return; }
            instance = new PlayGamesPlatform();
        }

        /// <summary>Makes the platform Social.Active (initializing it with the default configuration if needed).</summary>
        public static PlayGamesPlatform Activate()
        {
            if (instance == null) InitializeInstance(new PlayGamesClientConfiguration.Builder().Build());
            Social.Active = instance;
            if (DebugLogEnabled) Debug.Log("PlayGamesPlatform: activated");
            return instance;
        }
    }
}
