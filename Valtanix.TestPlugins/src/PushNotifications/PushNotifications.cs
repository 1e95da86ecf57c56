/*
 * Reports push-notification data from the "testPlugins" settings read in Initialize. Notifications
 * and PushToken come from the pushNotification section, giving an empty list or an empty token
 * when no settings were loaded. The three events discard their handlers and are never raised, and
 * SetNotificationAlert only logs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Valtanix.Plugins.PushNotifications;

namespace Valtanix.TestPlugins.PushNotifications
{
    public class PushNotification : IPushNotification
    {
        public event Action<string, string, string> NotificationReceived
        {
            add { }
            remove { }
        }

        public event Action<string> RegisterForPushNotifications
        {
            add { }
            remove { }
        }

        public event Action<IDictionary> LaunchAfterNotificationWithParams
        {
            add { }
            remove { }
        }

        public List<Push> Notifications
        {
            get
            {
                if (config != null)
                {
                    // Returns the settings' own list, so changes a caller makes to it show up in
                    // later reads.
                    return config.pushNotification.notifications;
                }
                // A new empty list on every call, so changes made to it are not kept.
                return new List<Push>();
            }
        }

        public string PushToken
        {
            get
            {
                if (config != null)
                {
                    return config.pushNotification.pushToken;
                }
                return String.Empty;
            }
        }

        private TestPluginsConfig config;

        public void Initialize()
        {
            config = Core.Config.GetDeserializedPropertyTree<TestPluginsConfig>("testPlugins");
        }

        public void Deinitialize()
        {
        }

        public void SetNotificationAlert(bool enable)
        {
            Log.InfoFormat("Push notification state enabled = {0}", enable);
        }
    }

    [Serializable]
    public class PushNotificationsConfig
    {
        public List<Push> notifications = new List<Push>();
        public string pushToken = string.Empty;
    }
}
