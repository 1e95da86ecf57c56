/*
 * Accepts local-notification calls and only logs them. Nothing is scheduled, no permission is
 * requested from the platform, and clearing removes nothing.
 */
using System;
using System.Collections.Generic;
using Valtanix.Plugins.LocalNotifications;

namespace Valtanix.TestPlugins.LocalNotifications
{
    public class LocalNotification : ILocalNotification
    {
        /// <summary>
        /// Add and remove do nothing, so subscribed handlers are dropped and never called.
        /// </summary>
        public event Action<Dictionary<string, object>> LaunchAfterLocalNotification
        {
            add { }
            remove { }
        }

        public void Initialize()
        {
        }

        public void Deinitialize()
        {
        }

        public void RequestNotificationsPermission()
        {
            Log.Info("Requesting permission for local notifications");
        }

        public void ScheduleNotification(String message, DateTime notificationDate)
        {
            Log.InfoFormat("Schedule local notification '{0}' at date {1}", message, notificationDate);
        }

        public void ScheduleNotification(String message, DateTime notificationDate, Dictionary<string, string> parameters)
        {
            // Logs the parameter count, or 0 when the dictionary is null; the contents are not
            // logged.
            Log.InfoFormat("Schedule local notification '{0}' at date {1} with {2} parameters", message, notificationDate, parameters == null ? 0 : parameters.Count);
        }

        public void ClearNotifications()
        {
            Log.Info("Clear local notifications");
        }
    }
}
