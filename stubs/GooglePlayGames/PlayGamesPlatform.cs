// Stand-in for Google Play Games (no Google services here): a local player signs in, achievements are recorded in memory, and the achievement and leaderboard screens are printed.
// The environment variable UNITY_STUB_NO_GOOGLE_ACCOUNT, when set, plays a device without a Google account: every sign-in fails.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        static PlayGamesPlatform instance;

        public static bool DebugLogEnabled { get; set; }

        readonly PlayGamesClientConfiguration configuration;
        readonly PlayGamesLocalUser user;
        readonly ISavedGameClient savedGameClient = new LocalSavedGameClient();
        readonly Dictionary<string, double> achievements = new Dictionary<string, double>();
        bool authenticated;

        PlayGamesPlatform(PlayGamesClientConfiguration configuration)
        {
            this.configuration = configuration;
            user = new PlayGamesLocalUser(this);
        }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            instance = new PlayGamesPlatform(configuration);
        }

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (instance == null)
                    instance = new PlayGamesPlatform(new PlayGamesClientConfiguration.Builder().Build());
                return instance;
            }
        }

        // Makes Play Games the platform behind UnityEngine.Social.
        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public bool IsAuthenticated()
        {
            return authenticated;
        }

        public void Authenticate(Action<bool> callback)
        {
            authenticated = string.IsNullOrEmpty(Environment.GetEnvironmentVariable("UNITY_STUB_NO_GOOGLE_ACCOUNT"));
            Console.WriteLine(authenticated ? "Play Games: signed in as the local player" : "Play Games: sign-in failed, no Google account");
            // The callback runs before Authenticate returns, whereas Play Games calls it later,
            // once the sign-in has finished.
            if (callback != null)
                callback(authenticated);
        }

        public void SignOut()
        {
            authenticated = false;
        }

        // Only there when the configuration enabled saved games.
        public ISavedGameClient SavedGame
        {
            get { return configuration.EnableSavedGames ? savedGameClient : null; }
        }

        public ILocalUser localUser { get { return user; } }

        // Progress only grows; 100 or more unlocks the achievement.
        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (!authenticated)
            {
                if (callback != null)
                    callback(false);
                return;
            }

            double previous;
            if (!achievements.TryGetValue(achievementID, out previous) || progress > previous)
                achievements[achievementID] = progress;

            if (callback != null)
                callback(true);
        }

        public void ShowAchievementsUI()
        {
            Console.WriteLine("Achievements:");
            foreach (var pair in achievements)
                Console.WriteLine("  " + pair.Key + (pair.Value >= 100.0 ? " unlocked" : " " + pair.Value + "%"));
        }

        public void ShowLeaderboardUI()
        {
            Console.WriteLine("Leaderboards: no scores");
        }
    }

    public class PlayGamesLocalUser : ILocalUser
    {
        readonly PlayGamesPlatform platform;

        internal PlayGamesLocalUser(PlayGamesPlatform platform)
        {
            this.platform = platform;
        }

        public bool authenticated { get { return platform.IsAuthenticated(); } }

        public void Authenticate(Action<bool> callback)
        {
            platform.Authenticate(callback);
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public enum DataSource
    {
        ReadCacheOrNetwork,
        ReadNetworkOnly,
    }

    public class PlayGamesClientConfiguration
    {
        readonly bool enableSavedGames;

        PlayGamesClientConfiguration(bool enableSavedGames)
        {
            this.enableSavedGames = enableSavedGames;
        }

        public bool EnableSavedGames { get { return enableSavedGames; } }

        public class Builder
        {
            bool enableSavedGames;

            public Builder EnableSavedGames()
            {
                enableSavedGames = true;
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration(enableSavedGames);
            }
        }
    }
}
