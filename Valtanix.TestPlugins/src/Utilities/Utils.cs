/*
 * Schedules actions to run after a random real-time delay through the shared MonoBehaviourHost. It
 * tracks them in one static list so they can all be cancelled together.
 */
using System;
using System.Collections.Generic;
using Valtanix.Unity;
using UnityEngine;

namespace Valtanix.TestPlugins.Utilities
{
   public static class Utils
   {
      public static void InvokeAfterRealtimeRandom(Action action, float delayLowerLimit, float delayUpperLimit)
      {
         // Declared before assignment so the lambda can remove its own entry after running.
         Action invokedAction = null;
         invokedAction = () =>
         {
            if (action != null)
            {
               action();
            }

            actions.Remove(invokedAction);
         };
         actions.Add(invokedAction);
         global::Core.MonoBehaviourHost.InvokeAfterRealtime(invokedAction, UnityEngine.Random.Range(delayLowerLimit, delayUpperLimit));
      }

      public static void CancelAllPendingActions()
      {
         // With no host, nothing is cancelled and the list is kept.
         if (global::Core.MonoBehaviourHost != null)
         {
            foreach (var action in actions)
            {
               Log.Error("CANCELING " + action);
               global::Core.MonoBehaviourHost.CancelInvokeAfter(action);
            }

            actions.Clear();
         }
      }

      private static List<Action> actions = new List<Action>();
   }
}
