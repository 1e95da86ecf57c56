/*
 * IPrivacy answers whether consent is held per ConsentType, shows a prompt per type, and signals
 * readiness and a multiplayer-consent bool.
 */
using System;

namespace Valtanix.Plugins.Privacy
{
    public enum ConsentType
    {
        Advertisements,
        Analytics,
        Multiplayer
    }

    public interface IPrivacy
    {
        event Action<bool> ConsentForMultiplayerEvent;
        event Action ConsentsReadyEvent;

        bool ConsentsReady { get; }

        void Initialize();
        void Deinitialize();
        bool HasConsent(ConsentType consentType);
        void ShowConsent(ConsentType consentType);
    }
}
