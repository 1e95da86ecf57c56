/*
 * Declares the player sign-in contract, with results reported through the LoginSuccess, LoginFail
 * and LoggedOut events. It also covers achievements and leaderboards, where a TimeScope of Today,
 * Week or AllTime picks the period shown.
 */
using System;

namespace Valtanix.Plugins.GameServices
{
    public enum TimeScope
    {
        Today,
        Week,
        AllTime
    }

    /// <summary>
    /// Sign-in, achievements and leaderboards.
    /// </summary>
    public interface IGameServices
    {
        event Action LoginSuccess;
        event Action LoginFail;
        event Action LoggedOut;

        void Initialize();
        void Deinitialize();
        bool IsAvailable();
        string GetPlayerName();
        string GetPlayerUniqueId();
        bool IsLoggedIn();
        void LogIn();
        void LogOut();
        void ShowAchievements();
        bool IsAchivementCompleted(string achievementId);
        /// <summary>
        /// Progress has two overloads, a float percentage or an int step count; an int argument
        /// such as 5 resolves to the step overload.
        /// </summary>
        void ReportAchievement(string achievementId, float progressPercentage);
        void ReportAchievement(string achievementId, int progressStep);
        void ResetAchievements();
        void ShowLeaderboards(TimeScope timeScope);
        void ShowLeaderboard(string leaderboardId);
        void ReportLeaderboardsScore(int score, string leaderboardId);
    }
}
