/*
 * Declares the analytics contract ITracking, with the two enums that its Game Analytics
 * progression and resource calls take. Its Exponea events tell callers about that service's
 * readiness, sessions and purchases.
 */
using System;
using System.Collections.Generic;

namespace Valtanix.Plugins.Tracking
{
    public enum GameAnalyticsProgressionStatus
    {
        Start,
        Complete,
        Fail
    }

    /// <summary>
    /// Source counts resources gained and Sink counts resources spent, as in Game Analytics
    /// resource events.
    /// </summary>
    public enum GameAnalyticsResourceFlowType
    {
        Source,
        Sink
    }

    /// <summary>
    /// Analytics: plain events, Fiksu, Game Analytics and Exponea.
    /// </summary>
    public interface ITracking
    {
        event Action ExponeaReady;
        event Action ExponeaSessionEnded;
        event Action ExponeaSessionStarted;
        event Action ExponeaFirstRan;
        event Action ExponeaParametersUpdateRequired;
        event Action<string, string, string, string> ExponeaPurchaseSuccessful;

        void Initialize();
        void Deinitialize();
        void LogEvent(string eventName);
        /// <summary>
        /// Parameters here map strings to strings, so callers format numbers themselves; the
        /// Exponea calls take object values instead.
        /// </summary>
        void LogEvent(string eventName, Dictionary<string, string> parameters);
        void LogFiksuEvent(string eventName);
        void LogGAEvent(string[] parameters, float value);
        void LogGAEvent(string[] parameters);
        void LogGABusinessEvent(string currency, int ammount, string itemType, string itemId, string cartType, string receipt);
        void LogGAProgressionEvent(GameAnalyticsProgressionStatus progressionStatus, string progression1, string progression2, string progression3, int score);
        void LogGAProgressionEvent(GameAnalyticsProgressionStatus progressionStatus, string progression1, string progression2, string progression3);
        /// <summary>
        /// LogGAResourcessEvent is named as it stands; amount is an int, so fractional amounts
        /// cannot be logged.
        /// </summary>
        void LogGAResourcessEvent(GameAnalyticsResourceFlowType flowType, string currency, int amount, string itemType, string itemId);
        void IdentifyExponeaUser(string userIdentity);
        string GetExponeaInappBaseCost(string inappId);
        int GetExponeaSessionNumber();
        void UpdateExponeaParameter(string parameterKey, object parameterValue);
        void UpdateExponeaParameters(Dictionary<string, object> parameters);
        void LogExponeaEvent(string eventName);
        void LogExponeaEvent(string eventName, Dictionary<string, object> parameters);
    }
}
