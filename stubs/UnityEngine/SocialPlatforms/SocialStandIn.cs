// Stand-in for Unity's Social and the Google Play Games service behind it (not available here): signed out until
// a test calls SocialStandIn.SignIn, or sets SocialStandIn.Account, which Authenticate then signs in with (with none
// set, the player cancels the sign-in); scores and achievements reported while signed in are kept for tests to read.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        public static ISocialPlatform Active { get; set; } = new SocialStandIn();

        public static ILocalUser localUser { get { return Active.localUser; } }
        public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
        public static void LoadScores(string leaderboardID, Action<IScore[]> callback) { Active.LoadScores(leaderboardID, callback); }
        public static ILeaderboard CreateLeaderboard() { return Active.CreateLeaderboard(); }
        public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
        public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public class SocialStandIn : ISocialPlatform
    {
        // Test-facing state of the service.
        public static readonly Dictionary<string, List<Score>> Scores = new Dictionary<string, List<Score>>();
        public static readonly Dictionary<string, double> Achievements = new Dictionary<string, double>();
        // Boards where the lower score ranks first (race times).
        public static readonly HashSet<string> Ascending = new HashSet<string>();
        // How often the service's own achievements and leaderboards screens were opened.
        public static int AchievementsShown, LeaderboardsShown;
        // The account the service's sign-in screen signs in with; null: the player cancels it.
        public static string Account;
        static readonly LocalUser user = new LocalUser();

        public static void SignIn(string userName, string id = null)
        {
            user.userName = userName;
            user.id = id ?? userName;
            user.image = new Texture2D();
            user.authenticated = true;
        }

        public static void SignOut()
        {
            user.userName = user.id = "";
            user.image = null;
            user.authenticated = false;
        }

        // Another player's score on a board, as the service would hold it.
        public static void AddScore(string board, string userID, long value)
        {
            if (!Scores.ContainsKey(board)) Scores[board] = new List<Score>();
            Scores[board].Add(new Score { userID = userID, value = value });
        }

        // Each player's best score on the board, ranked from 1.
        internal static Score[] Ranked(string board)
        {
            List<Score> all;
            if (!Scores.TryGetValue(board, out all)) return new Score[0];
            bool ascending = Ascending.Contains(board);
            var best = all.GroupBy(s => s.userID).Select(g => ascending ? g.OrderBy(s => s.value).First() : g.OrderByDescending(s => s.value).First());
            var ranked = (ascending ? best.OrderBy(s => s.value) : best.OrderByDescending(s => s.value)).ToArray();
            return ranked.Select((s, i) => new Score { userID = s.userID, value = s.value, rank = i + 1 }).ToArray();
        }

        public ILocalUser localUser { get { return user; } }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (user.authenticated) AddScore(board, user.id, score);
            callback(user.authenticated);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (user.authenticated)
            {
                double old;
                Achievements.TryGetValue(achievementID, out old);
                Achievements[achievementID] = Math.Max(old, progress);
            }
            callback(user.authenticated);
        }

        public void LoadScores(string leaderboardID, Action<IScore[]> callback)
        {
            callback(user.authenticated ? Ranked(leaderboardID) : new IScore[0]);
        }

        public ILeaderboard CreateLeaderboard() { return new Leaderboard(); }
        public void ShowAchievementsUI() { AchievementsShown++; }
        public void ShowLeaderboardUI() { LeaderboardsShown++; }

        class LocalUser : ILocalUser
        {
            public string userName { get; set; } = "";
            public string id { get; set; } = "";
            public Texture2D image { get; set; }
            public bool authenticated { get; set; }

            public void Authenticate(Action<bool> callback)
            {
                if (!authenticated && Account != null) SignIn(Account);
                callback(authenticated);
            }
        }
    }

    public class Score : IScore
    {
        public long value { get; set; }
        public string userID { get; set; }
        public int rank { get; set; }
    }

    public class Leaderboard : ILeaderboard
    {
        public string id { get; set; }
        public UserScope userScope { get; set; }
        public Range range { get; set; }
        public TimeScope timeScope { get; set; }
        public IScore[] scores { get; private set; } = new IScore[0];

        public void LoadScores(Action<bool> callback)
        {
            if (!Social.localUser.authenticated)
            {
                callback(false);
                return;
            }
            scores = SocialStandIn.Ranked(id).Skip(range.from - 1).Take(range.count).ToArray();
            callback(true);
        }
    }
}
