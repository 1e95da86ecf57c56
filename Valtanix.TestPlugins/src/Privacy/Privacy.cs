/*
 * Answers consent questions from the privacyConfig part of the "testPlugins" settings. Initialize
 * takes that part and Deinitialize drops it. HasConsent scans its list of consent states, and
 * ConsentsReady reports its ready flag. Showing a consent only logs, and both events discard their
 * handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valtanix.Plugins.Privacy;

namespace Valtanix.TestPlugins.Privacy
{
    [Serializable]
    public class ConsentState
    {
        public ConsentType consentType;
        public bool hasConsent;
    }

    public class Privacy : IPrivacy
    {
        public event Action<bool> ConsentForMultiplayerEvent
        {
            add { }
            remove { }
        }

        public event Action ConsentsReadyEvent
        {
            add { }
            remove { }
        }

        private PrivacyConfig privacyConfig;

        public void Initialize()
        {
            privacyConfig = Core.Config.GetDeserializedPropertyTree<TestPluginsConfig>("testPlugins")?.privacyConfig;
        }

        public void Deinitialize()
        {
            privacyConfig = null;
        }

        public bool HasConsent(ConsentType consentType)
        {
            // Initialize must have found settings first, since privacyConfig is used here without
            // a null check. The answer is true if any entry of that type has consent, so one false
            // and one true entry for the same type give true.
            return privacyConfig.consentsStates.Any(cs => cs.consentType == consentType && cs.hasConsent);
        }

        public void ShowConsent(ConsentType consentType)
        {
            Log.Info("Test Plugins ShowConsent");
        }

        public bool ConsentsReady
        {
            // Also false after Deinitialize, since that sets privacyConfig to null.
            get { return privacyConfig != null && privacyConfig.consentsReady; }
        }
    }
    [Serializable]
    public class PrivacyConfig
    {
        public bool consentsReady = true;
        public List<ConsentState> consentsStates = new List<ConsentState>();
    }
}
