// Stand-in for Unity's UnityEngine.Social: a local player signs in at once; reported scores and achievements are kept in memory and logged.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        static readonly LocalUser user = new LocalUser();
        static readonly Dictionary<string, List<long>> scores = new Dictionary<string, List<long>>();
        static readonly Dictionary<string, double> achievements = new Dictionary<string, double>();

        public static ILocalUser localUser { get { return user; } }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (Refused("ReportScore " + board, callback)) return;
            if (!scores.ContainsKey(board)) scores[board] = new List<long>();
            scores[board].Add(score);
            Debug.Log("[Social] ReportScore " + board + " = " + score);
            if (callback != null) callback(true);
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (Refused("ReportProgress " + achievementID, callback)) return;
            achievements[achievementID] = progress;
            Debug.Log("[Social] ReportProgress " + achievementID + " = " + progress + "%");
            if (callback != null) callback(true);
        }

        /// <summary>
        /// This only writes the kept scores to the log. In Unity, the active social platform shows
        /// its leaderboard screen.
        /// </summary>
        public static void ShowLeaderboardUI()
        {
            foreach (var board in scores)
            {
                Debug.Log("[Social] Leaderboard " + board.Key + ": " + string.Join(", ", board.Value));
            }
            Debug.Log("[Social] ShowLeaderboardUI (" + scores.Count + " leaderboards, " + achievements.Count + " achievements)");
        }

        static bool Refused(string call, Action<bool> callback)
        {
            if (user.authenticated) return false;
            Debug.LogError("[Social] " + call + ": the local user must authenticate first");
            if (callback != null) callback(false);
            return true;
        }

        // Signed in on this device only, as the cloud saves: another GAME_DATA_DIR (a test's fresh player) starts signed out.
        class LocalUser : ILocalUser
        {
            string device;
            public bool authenticated { get { return device == Application.dataDirectory; } }

            public void Authenticate(Action<bool> callback)
            {
                device = Application.dataDirectory;
                Debug.Log("[Social] Authenticate: signed in as Local Player");
                if (callback != null) callback(true);
            }
        }
    }
}
