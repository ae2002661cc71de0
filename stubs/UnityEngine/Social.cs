// Stand-in for the Unity engine's Social API (no Unity here): calls go to the platform set as Social.Active (the Play Games stand-in); without one there is no local user and nothing happens.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }
}

namespace UnityEngine
{
    public static class Social
    {
        public static ISocialPlatform Active { get; set; }

        public static ILocalUser localUser { get { return Active != null ? Active.localUser : null; } }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (Active != null)
                Active.ReportProgress(achievementID, progress, callback);
            else if (callback != null)
                callback(false);
        }

        public static void ShowAchievementsUI()
        {
            if (Active != null)
                Active.ShowAchievementsUI();
        }

        public static void ShowLeaderboardUI()
        {
            if (Active != null)
                Active.ShowLeaderboardUI();
        }
    }
}
