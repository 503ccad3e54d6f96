// Stand-in for Unity's UnityEngine.SocialPlatforms interfaces (engine and Google Play Games not available here):
// the shapes the game and GPSManager use; SocialStandIn.cs holds the sign-in service behind them.
using System;

namespace UnityEngine.SocialPlatforms
{
    public enum UserScope { Global, FriendsOnly }

    public enum TimeScope { Today, Week, AllTime }

    public struct Range
    {
        public int from;
        public int count;

        public Range(int fromValue, int valueCount) { from = fromValue; count = valueCount; }
    }

    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
        Texture2D image { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
    }

    public interface IScore
    {
        long value { get; }
        string userID { get; }
        int rank { get; }
    }

    public interface ILeaderboard
    {
        void LoadScores(Action<bool> callback);
        string id { get; set; }
        UserScope userScope { get; set; }
        Range range { get; set; }
        TimeScope timeScope { get; set; }
        IScore[] scores { get; }
    }

    /// <summary>
    /// Unity's ISocialPlatform also declares Authenticate, LoadUsers, LoadAchievements,
    /// CreateAchievement and more; this stub has only the members below.
    /// </summary>
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void LoadScores(string leaderboardID, Action<IScore[]> callback);
        ILeaderboard CreateLeaderboard();
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }
}
