// Stand-in for Unity's UnityEngine.Social: a local player signs in at once; reported scores and achievements are kept in memory and logged.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        static readonly LocalUser user = new LocalUser();
        static readonly List<Score> scores = new List<Score>();
        static readonly Dictionary<string, Achievement> achievements = new Dictionary<string, Achievement>();

        public static ILocalUser localUser { get { return user; } }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!user.authenticated)
            {
                Debug.LogError("[Social] ReportScore " + board + ": the local user must authenticate first");
                if (callback != null) callback(false);
                return;
            }
            scores.Add(new Score { leaderboardID = board, value = score, userID = user.id, date = DateTime.Now });
            Debug.Log("[Social] ReportScore " + board + " = " + score);
            if (callback != null) callback(true);
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (!user.authenticated)
            {
                Debug.LogError("[Social] ReportProgress " + achievementID + ": the local user must authenticate first");
                if (callback != null) callback(false);
                return;
            }
            achievements[achievementID] = new Achievement { id = achievementID, percentCompleted = progress, lastReportedDate = DateTime.Now };
            Debug.Log("[Social] ReportProgress " + achievementID + " = " + progress + "%");
            if (callback != null) callback(true);
        }

        public static void LoadScores(string leaderboardID, Action<IScore[]> callback)
        {
            callback(scores.FindAll(s => s.leaderboardID == leaderboardID).ToArray());
        }

        public static void LoadAchievements(Action<IAchievement[]> callback)
        {
            callback(new List<IAchievement>(achievements.Values).ToArray());
        }

        public static void ShowLeaderboardUI()
        {
            Debug.Log("[Social] ShowLeaderboardUI (" + scores.Count + " scores reported)");
        }

        public static void ShowAchievementsUI()
        {
            Debug.Log("[Social] ShowAchievementsUI (" + achievements.Count + " achievements reported)");
        }

        class LocalUser : ILocalUser
        {
            public string userName { get { return "Local Player"; } }
            public string id { get { return "0"; } }
            public bool authenticated { get; private set; }

            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                Debug.Log("[Social] Authenticate: signed in as " + userName);
                if (callback != null) callback(true);
            }
        }

        class Score : IScore
        {
            public string leaderboardID { get; set; }
            public long value { get; set; }
            public string userID { get; set; }
            public DateTime date { get; set; }
        }

        class Achievement : IAchievement
        {
            public string id { get; set; }
            public double percentCompleted { get; set; }
            public bool completed { get { return percentCompleted >= 100.0; } }
            public DateTime lastReportedDate { get; set; }
        }
    }
}
