using System;
using System.Collections.Generic;
using System.Globalization;
using GooglePlayGames;

/// <summary>
/// The SDK's parameters: the app's own settings (local), handed in at start, and the remote
/// configuration, which wins where it has a value.
/// </summary>
public static class PluginManager
{
    private const string PLIST_KEY_AMAZON_BUILD = "PM_AMAZON_BUILD";

    private static readonly Dictionary<string, string> localParameters = new Dictionary<string, string>();
    private static readonly Dictionary<string, string> remoteParameters = new Dictionary<string, string>();

    public static void Initialize(IDictionary<string, string> appSettings)
    {
        Replace(localParameters, appSettings);
    }

    /// <summary>
    /// The remote value, else the local one, else an empty string.
    /// </summary>
    public static string GetParameter(string key)
    {
        var remote = GetRemoteParameter(key);
        return remote != string.Empty ? remote : GetLocalParameter(key) ?? string.Empty;
    }

    /// <summary>
    /// Null when the app's settings do not have the key.
    /// </summary>
    public static string GetLocalParameter(string key)
    {
        string value;
        return localParameters.TryGetValue(key, out value) ? value : null;
    }

    /// <summary>
    /// An empty string when the remote configuration does not have the key.
    /// </summary>
    public static string GetRemoteParameter(string key)
    {
        string value;
        return remoteParameters.TryGetValue(key, out value) ? value : string.Empty;
    }

    /// <summary>
    /// The device's two-letter country code.
    /// </summary>
    public static string GetDeviceLocalization()
    {
        return RegionInfo.CurrentRegion.TwoLetterISORegionName;
    }

    public static bool isAmazonBuild()
    {
        return GetLocalParameter(PLIST_KEY_AMAZON_BUILD) == "TRUE";
    }

    public static bool GameCenterIsSignedIn()
    {
        return PlayGamesPlatform.Instance.IsAuthenticated();
    }

    internal static void SetRemoteConfiguration(IDictionary<string, string> configuration)
    {
        Replace(remoteParameters, configuration);
    }

    private static void Replace(Dictionary<string, string> parameters, IDictionary<string, string> values)
    {
        parameters.Clear();
        foreach (var value in values)
        {
            parameters[value.Key] = value.Value;
        }
    }
}

public static class PlatformPluginManager
{
    public static event Action ConfigurationWasChangedEvent;

    /// <summary>
    /// Takes the remote configuration when it arrives and tells the providers.
    /// </summary>
    public static void OnConfigurationReceived(IDictionary<string, string> configuration)
    {
        PluginManager.SetRemoteConfiguration(configuration);
        if (ConfigurationWasChangedEvent != null)
        {
            ConfigurationWasChangedEvent();
        }
    }
}

public enum ConsentType
{
    advertisements,
    analytics
}

/// <summary>
/// The player's answers to the consent questions; none given counts as no consent.
/// </summary>
public class ConsentManager
{
    private readonly Dictionary<ConsentType, bool> consents = new Dictionary<ConsentType, bool>();

    public static ConsentManager Instance { get; } = new ConsentManager();

    public bool HasConsent(ConsentType consentType)
    {
        bool hasConsent;
        return consents.TryGetValue(consentType, out hasConsent) && hasConsent;
    }

    public void SetConsent(ConsentType consentType, bool hasConsent)
    {
        consents[consentType] = hasConsent;
    }
}

public enum PMVideoAvailability
{
    always,
    after_cache
}
