/*
 * Declares the local and push notification contracts. Local notifications are scheduled with a
 * message, a DateTime and optional string parameters. Push notifications expose the received list
 * and the device's token. Opening the app from either kind is reported through an event that
 * carries the notification's parameters.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Valtanix.Plugins.LocalNotifications
{
    public interface ILocalNotification
    {
        /// <summary>
        /// The launch event hands parameters back as object values, while scheduling takes them as
        /// strings.
        /// </summary>
        event Action<Dictionary<string, object>> LaunchAfterLocalNotification;

        void Initialize();
        void Deinitialize();
        void RequestNotificationsPermission();
        void ScheduleNotification(string message, DateTime notificationDate);
        void ScheduleNotification(string message, DateTime notificationDate, Dictionary<string, string> parameters);
        void ClearNotifications();
    }
}

namespace Valtanix.Plugins.PushNotifications
{
    /// <summary>
    /// One push notification as the push service delivered it.
    /// </summary>
    [Serializable]
    public class Push
    {
    }

    public interface IPushNotification
    {
        event Action<string, string, string> NotificationReceived;
        event Action<string> RegisterForPushNotifications;
        event Action<IDictionary> LaunchAfterNotificationWithParams;

        List<Push> Notifications { get; }
        string PushToken { get; }

        void Initialize();
        void Deinitialize();
        void SetNotificationAlert(bool enable);
    }
}
