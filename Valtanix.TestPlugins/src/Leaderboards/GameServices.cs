/*
 * Answers game-service queries from the "testPlugins" settings. Initialize reads the settings and,
 * if auto-login is set, schedules LogIn; Deinitialize cancels that pending call. LogIn and LogOut
 * change the isLoggedIn flag inside the settings object itself, which IsLoggedIn then reads, and
 * they raise the matching events. Achievement completion is read from the configured states, while
 * the reporting, resetting and leaderboard calls only log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valtanix.Plugins.GameServices;
using Valtanix.TestPlugins.TestConfig;
using UnityEngine;

namespace Valtanix.TestPlugins.Leaderboards
{
    [Serializable]
    public class GameServicesConfig
    {
        public bool isAvailable;
        public bool isLoggedIn;
        public bool autoLoginOnInitialization;
        public ActionResult loginResult;
        public string playerName = "Player1";
        /// <summary>
        /// A field initializer, so each new GameServicesConfig gets a fresh random id unless one is
        /// assigned after construction.
        /// </summary>
        public string playerUniqueId = Guid.NewGuid().ToString();
        public List<AchievementState> achievementStates = new List<AchievementState>();
    }

    [Serializable]
    public class AchievementState
    {
        /// <summary>
        /// Completion means progress equal to this value; see IsAchivementCompleted.
        /// </summary>
        public const float MaxAchievementProgress = 1.0f;
        public string achievementId;

        /// <summary>
        /// Limits the inspector slider to 0 to 1; values set from code or data are not clamped.
        /// </summary>
        [Range(0.0f, MaxAchievementProgress)]
        public float achievementProgress;
    }

    public class GameServicesPlugin : IGameServices
    {
        #region Fields

        public event Action LoginSuccess;
        public event Action LoginFail;
        public event Action LoggedOut;

        /// <summary>
        /// Null when the lookup yields null. Most members then return built-in defaults, and LogIn
        /// does nothing.
        /// </summary>
        private TestPluginsConfig config;

        #endregion

        #region Methods

        public void Initialize()
        {
            config = Core.Config.GetDeserializedPropertyTree<TestPluginsConfig>("testPlugins");

            // Auto-login runs 1 second of real time after initialization; with no config there is
            // none.
            if (config != null && config.gameServices.autoLoginOnInitialization)
            {
                Core.MonoBehaviourHost.InvokeAfterRealtime(LogIn, 1.0f);
            }
        }

        public void Deinitialize()
        {
            // Cancels the LogIn scheduled in Initialize so it cannot run after deinitialization;
            // this check mirrors the one that scheduled it.
            if (config != null && config.gameServices.autoLoginOnInitialization)
            {
                Core.MonoBehaviourHost.CancelInvokeAfter(LogIn);
            }
        }

        public bool IsAvailable()
        {
            if (config != null)
            {
                return config.gameServices.isAvailable;
            }
            return true;
        }

        public string GetPlayerName()
        {
            if (config != null)
            {
                return config.gameServices.playerName;
            }

            // These fallbacks are used only when no settings were loaded.
            return "Player1";
        }

        public string GetPlayerUniqueId()
        {
            if (config != null)
            {
                return config.gameServices.playerUniqueId;
            }

            return "Player1UniqueIdentifier";
        }

        public bool IsLoggedIn()
        {
            if (config != null)
            {
                return config.gameServices.isLoggedIn;
            }
            return false;
        }

        /// <summary>
        /// Only Success and Fail are handled; any other ActionResult value, or missing settings,
        /// leaves the state alone and raises no event.
        /// </summary>
        public void LogIn()
        {
            if (config != null)
            {
                if (config.gameServices.loginResult == ActionResult.Success)
                {
                    // Writes into the deserialized settings object, so IsLoggedIn reports true
                    // from now on.
                    config.gameServices.isLoggedIn = true;
                    if(LoginSuccess != null)
                    {
                        LoginSuccess();
                    }
                }
                else if (config.gameServices.loginResult == ActionResult.Fail)
                {
                    config.gameServices.isLoggedIn = false;
                    if(LoginFail != null)
                    {
                        LoginFail();
                    }
                }
            }
        }

        public void LogOut()
        {
            // LoggedOut is raised even when no settings were loaded.
            if (config != null) config.gameServices.isLoggedIn = false;
            if(LoggedOut != null)
            {
                LoggedOut();
            }
        }

        public void ShowAchievements()
        {
            Log.Info("Show Achievements Window");
        }

        public bool IsAchivementCompleted(string achievementId)
        {
            // FirstOrDefault takes the first entry with this id if several exist; no entry, or no
            // settings, gives false.
            var achievementState = config != null ? config.gameServices.achievementStates.FirstOrDefault(x => x.achievementId == achievementId) : null;
            if (achievementState != null)
            {
                // Mathf.Epsilon is the smallest positive float, so this is in effect an exact
                // match: 1.0 counts as complete, 0.9999999 does not.
                return Math.Abs(achievementState.achievementProgress - AchievementState.MaxAchievementProgress) < Mathf.Epsilon;
            }
            return false;
        }

        /// <summary>
        /// Both overloads only warn; the configured achievement states are not changed.
        /// </summary>
        public void ReportAchievement(string achievementId, float progressPercentage)
        {
            Log.Warning("Reporting achievement progress does not work with test plugins at the moment");
        }

        public void ReportAchievement(string achievementId, int progressStep)
        {
            Log.Warning("Reporting achievement progress does not work with test plugins at the moment");
        }

        public void ResetAchievements()
        {
            Log.Info("Resetting Achievements");
        }

        public void ShowLeaderboards(TimeScope timeScope)
        {
            Log.InfoFormat("Showing leaderboards of timescope {0}", timeScope);
        }

        public void ShowLeaderboard(string leaderboardId)
        {
            Log.InfoFormat("Showing leaderboards {0}", leaderboardId);
        }

        public void ReportLeaderboardsScore(Int32 score, String leaderboardId)
        {
            Log.InfoFormat("Showing leaderboards score of {0} in leaderboard {1}", score, leaderboardId);
        }
        #endregion
    }
}
