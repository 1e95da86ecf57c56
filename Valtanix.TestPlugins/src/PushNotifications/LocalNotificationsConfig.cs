/*
 * An empty serializable settings type with no fields.
 */
using System;

namespace Valtanix.TestPlugins.PushNotifications
{
    [Serializable]
    public class LocalNotificationsConfig
    {
    }
}
