/*
 * Implements ITracking without any analytics backend. Every logging or identify call writes a
 * description of its arguments to Log, and the two query methods return fixed values. The Exponea
 * events accept and discard subscribers, so none of them ever fires. Initialize and Deinitialize
 * do nothing and no state is kept, so calls work in any order.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Valtanix.Plugins.Tracking;
using Valtanix.TestPlugins.Utilities;
using Valtanix.Unity;


namespace Valtanix.TestPlugins.Tracking
{
   public class Tracking : ITracking
   {
      public Tracking()
      {
      }

      #region ITracking implementation

      /// <summary>
      /// Like the other Exponea events here, the empty accessors drop the handler, so subscribers
      /// are never called.
      /// </summary>
      public event Action ExponeaReady
      {
         add{}
         remove{}
      }

      public event Action ExponeaSessionEnded
      {
         add{}
         remove{}
      }

      public event Action ExponeaSessionStarted
      {
         add {}
         remove {}
      }

      public event Action ExponeaFirstRan
      {
         add {}
         remove {}
      }

      public event Action ExponeaParametersUpdateRequired
      {
         add {}
         remove {}
      }

      public event Action<string, string, string, string> ExponeaPurchaseSuccessful
      {
         add {}
         remove {}
      }

      public void Initialize()
      {
      }

      public void Deinitialize()
      {
      }

      public void LogEvent(string eventName)
      {
         Log.InfoFormat("Log Event {0}", eventName);
      }

      /// <summary>
      /// Only the event name is logged; the parameter dictionary is not read.
      /// </summary>
      public void LogEvent(string eventName, Dictionary<string, string> parameters)
      {
         Log.InfoFormat("Log Event '{0}' With Params", eventName);
      }

      /// <summary>
      /// Logs the name only, in the same way as LogEvent.
      /// </summary>
      public void LogFiksuEvent(string eventName)
      {
         Log.InfoFormat("Log Fiksu Event '{0}'", eventName);
      }

      /// <summary>
      /// Parameters are joined with colons, so {"level", "start"} with value 2 logs 'level:start'
      /// with value '2'.
      /// </summary>
      public void LogGAEvent(string[] parameters, float value)
      {
         Log.InfoFormat("Log Game Analytics Event '{0}' With value '{1}'", string.Join(":", parameters),
            value);
      }

      public void LogGAEvent(string[] parameters)
      {
         Log.InfoFormat("Log Game Analytics Event '{0}'", string.Join(":", parameters));
      }

      /// <summary>
      /// Passes the arguments straight into the message text; nothing is validated or recorded.
      /// </summary>
      public void LogGABusinessEvent(string currency, int ammount, string itemType, string itemId, string cartType,
         string receipt)
      {
         Log.InfoFormat(
            "Log Game Analytics Business Event, currency: {0}, ammount: {1}, itemType: {2}, itemId: {3}, cartType: {4}, receipt: {5}",
            currency, ammount, itemType, itemId, cartType, receipt);
      }

      public void LogGAProgressionEvent(GameAnalyticsProgressionStatus progressionStatus, string progression1, string progression2,
         string progression3, int score)
      {
         Log.InfoFormat(
            "Log Game Analytics Progression Event, status: {0}, progression1: {1}, progression2: {2}, progression3: {3}, score: {4}",
            progressionStatus, progression1, progression2, progression3, score);
      }

      /// <summary>
      /// Same as the overload above, without the score field in the message.
      /// </summary>
      public void LogGAProgressionEvent(GameAnalyticsProgressionStatus progressionStatus, string progression1, string progression2,
         string progression3)
      {
         Log.InfoFormat(
            "Log Game Analytics Progression Event, status: {0}, progression1: {1}, progression2: {2}, progression3: {3}",
            progressionStatus, progression1, progression2, progression3);
      }

      public void LogGAResourcessEvent(GameAnalyticsResourceFlowType flowType, string currency, int amount, string itemType,
         string itemId)
      {
         Log.InfoFormat(
            "Log Game Analytics Resources Event, flowType: {0}, currency: {1}, ammount: {2}, itemType: {3}, itemId: {4}",
            flowType, currency, amount, itemType, itemId);
      }

      public void IdentifyExponeaUser(string userIdentity)
      {
         Log.InfoFormat("Plugins Tracking Identify Exponea User with identity '{0}'", userIdentity);
      }

      /// <summary>
      /// Returns "0.99" for any inappId, after logging the requested id.
      /// </summary>
      public string GetExponeaInappBaseCost(string inappId)
      {
         Log.InfoFormat("Plugins Tracking Get Exponea Inapp '{0}' base cost", inappId);
         return "0.99";
      }

      /// <summary>
      /// Always returns 0, so callers see the same session number on every call.
      /// </summary>
      public int GetExponeaSessionNumber()
      {
         Log.Info("Plugins Tracking Get Exponea Session Number");
         return 0;
      }

      public void UpdateExponeaParameter(string parameterKey, object parameterValue)
      {
         Log.InfoFormat("Plugins Tracking Update Exponea parameter '{0}' with value '{1}'", parameterKey, parameterValue);
      }

	   /// <summary>
	   /// The message is built inside a lambda handed to Log.Info: a header line, then one
	   /// Key:Value line per entry. For {"coins": 5} the text is the header followed by "coins:5".
	   /// The dictionary is read only when that lambda runs.
	   /// </summary>
	   public void UpdateExponeaParameters(Dictionary<string, object> parameters)
	   {
		   Log.Info(() =>
		   {
			   var builder = new StringBuilder();

			   builder.AppendLine("Plugins Tracking Update Exponea Parameters:");
               foreach (var kvp in parameters)
			   {
				   builder.Append(kvp.Key);
				   builder.Append(":");
				   builder.AppendLine(kvp.Value.ToString());
               }

               return builder.ToString();
		   });
	   }

	   /// <summary>
	   /// This overload logs only the event name.
	   /// </summary>
	   public void LogExponeaEvent(string eventName)
      {
         Log.InfoFormat("Plugins Tracking Log Exponea Event '{0}' without parameters.", eventName);
      }

      /// <summary>
      /// Builds the same Key:Value listing as UpdateExponeaParameters, with the event name in the
      /// header. For example, eventName "buy" with {"coins": 5} gives "Plugins Tracking Log Exponea
      /// Event 'buy' with parameters:" followed by "coins:5".
      /// </summary>
      public void LogExponeaEvent(string eventName, Dictionary<string, object> parameters)
      {
         Log.Info(
            () =>
            {
               var builder = new StringBuilder();

               builder.Append("Plugins Tracking Log Exponea Event '");
               builder.Append(eventName);
               builder.AppendLine("' with parameters:");

               foreach (var kvp in parameters)
               {
                  builder.Append(kvp.Key);
                  builder.Append(":");
                  builder.AppendLine(kvp.Value.ToString());
               }

               return builder.ToString();
            }
         );
      }

      #endregion
   }
}
