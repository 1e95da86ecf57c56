/*
 * Simulates device system services for tests: device strings come from config.system, vibration
 * calls only log, and BackFromBackground is raised when the host's ApplicationPause reports a
 * resume. Initialize loads the config and subscribes to that pause event; Deinitialize removes the
 * subscription.
 */
using System;
using Valtanix.Plugins.Sys;
using Valtanix.TestPlugins.TestConfig;
using UnityEngine;

namespace Valtanix.TestPlugins.Sys
{
    [Serializable]
    public class SystemConfig
    {
        /// <summary>
        /// The getters return these through config.system and fall back to empty strings only when
        /// no config tree was loaded.
        /// </summary>
        public string deviceLocalization = "US";
        public string deviceLanguage = "en";
        public string deviceTypeString = "iPhone8,2";
    }

    public class SystemNative : ISystem
    {
        /// <summary>
        /// Empty accessors: subscriptions are dropped and these events are never raised.
        /// </summary>
        public event Action EnableAllTouches { add {} remove {} }
        public event Action DisableAllTouches { add { } remove { } }
        public event Action BackFromBackground;
        public event Action<string> StartWithShortcutItem { add {} remove {} }

        private TestPluginsConfig config;

        public void Initialize()
        {
            config = Core.Config.GetDeserializedPropertyTree<TestPluginsConfig>("testPlugins");
            // Subscribed on every Initialize and removed again by Deinitialize.
            Core.MonoBehaviourHost.ApplicationPause += MonoBehaviourHostOnApplicationPause;
        }

        /// <summary>
        /// Removes one subscription per call, so Initialize and Deinitialize should stay paired;
        /// two Initialize calls in a row would raise BackFromBackground twice per resume.
        /// </summary>
        public void Deinitialize()
        {
            Core.MonoBehaviourHost.ApplicationPause -= MonoBehaviourHostOnApplicationPause;
        }

        public void CopyToClipboard(string text)
        {
            Log.Info("Copy to clipboard");
        }

        public string GetDeviceLocalization()
        {
            if (config != null)
            {
                return config.system.deviceLocalization;
            }

            return string.Empty;
        }

        public string GetDeviceLanguage()
        {
            if (config != null)
            {
                return config.system.deviceLanguage;
            }

            return string.Empty;
        }

        public string GetDeviceTypeString()
        {
            if (config != null)
            {
                return config.system.deviceTypeString;
            }

            return string.Empty;
        }

        public void Vibrate()
        {
            // Defaults to VibrationLevel.Short, which the overload only logs.
            Vibrate(VibrationLevel.Short);
        }

        public void Vibrate(VibrationLevel vibrationLevel)
        {
            Log.InfoFormat("Test Plugins Vibrate with level '{0}'", vibrationLevel);
        }

        public void EnableOnDemandVibration()
        {
            Log.Info("Test Plugins Enable On Demand Vibration called. Vibration is not supported by test plugins");
        }

        public void DisableOnDemandVibration()
        {
            Log.Info("Test Plugins Disable On Demand Vibration called. Vibration is not supported by test plugins");
        }

        /// <summary>
        /// Always false, matching the log-only enable and disable calls.
        /// </summary>
        public bool IsOnDemandVibrationEnabled()
        {
            return false;
        }

        private void MonoBehaviourHostOnApplicationPause(bool pause)
        {
            // A pause value of true is ignored; only false, the resume, raises BackFromBackground.
            if (!pause)
            {
                if (BackFromBackground != null) BackFromBackground();
            }
        }
    }
}
