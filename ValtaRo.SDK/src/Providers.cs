/*
 * Declares the contracts that ad and tracking network adapters implement. Each capability is its
 * own interface, so one adapter class can implement as many as its network supports. A provider is
 * started with a parent Transform and an array of its network's ids. Outcomes that arrive later,
 * such as caching, display, clicks, video results or touch blocking, are reported through events
 * rather than return values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An ad or tracking network the SDK starts with the app's ids.
/// </summary>
public interface IProvider
{
    string PluginVersion { get; set; }

    void Initialize(Transform parent, string[] ids);
}

public interface IProviderTracking
{
    void InitializeTracking(Transform parent, string[] ids);
    void LogEvent(string eventName);
    void LogEvent(string eventName, Dictionary<string, string> parameters);
}

public interface IAdsProvider
{
    event Action AdFailEvent;
    event Action EndOfAdEvent;
    event Action EndOfMoreGamesEvent;

    bool IsProviderEnable { get; set; }
    bool IsCached { get; }
    bool IsAdShowed { get; }

    bool ShowAd(string variant);
    bool ShowMoreGames(string variant);
}

public interface ILocationAdsProvider
{
    bool ShowAdWithLocation(string locationName);
    bool ShowMoreGamesWithLocation(string locationName);
}

public interface ICachedInterstitial
{
    void CacheInterstitial(string variant);
    void CacheInterstitial(string variant, string placement);
    bool IsInterstitialCached();
}

public interface IVideoAds
{
    /// <summary>
    /// VideoWatchedWithSuccessEvent carries an int, the only event in these interfaces with a
    /// number payload.
    /// </summary>
    event Action<int> VideoWatchedWithSuccessEvent;
    event Action FailWhileWathchingVideoEvent;
    event Action VideoWatchingCaneceledEvent;

    bool IsVideoEnable { get; set; }
    /// <summary>
    /// Availability is a PMVideoAvailability, whose two values are always and after_cache.
    /// </summary>
    PMVideoAvailability Availability { get; }

    bool IsVideoAvailable();
    void CacheVideo(string variant);
    void ShowVideoForCoin(string variant);
}

public interface IVideoLocation
{
    /// <summary>
    /// These overloads add a placement argument to IVideoAds' members. One class can implement both
    /// interfaces because the names match but the parameter lists differ.
    /// </summary>
    bool IsVideoAvailable(string placement);
    void CacheVideo(string variant, string placement);
    void ShowVideoForCoin(string variant, string placement);
}

public interface IManyPlacementsVideo
{
    bool AreAllPlacementCached();
}

public interface IVideoTracking
{
    event Action<string> VideoCachedSuccessfulEvent;
    event Action<string> VideoCachedFailEvent;
    event Action<string> VideoClickEvent;
    event Action<string> VideoDisplayEvent;
    /// <summary>
    /// The request events carry two strings, while the other tracking events carry one.
    /// </summary>
    event Action<string, string> GetVideoRequestEvent;
}

public interface IInterstitialTracking
{
    event Action<string> InterstitialCachedSuccessfulEvent;
    event Action<string> InterstitialCachedFailEvent;
    event Action<string> InterstitialClickedEvent;
    event Action<string> InterstitialDisplayEvent;
    event Action<string, string> GetInterstitialRequestEvent;
}

public interface ITouchesDisablingPossible
{
    event Action TouchesEnableEvent;
    event Action TouchesDisableEvent;
}

public interface IConsent
{
    void SetConsent(bool hasConsent);
    void ChangeConsent(bool changeConsent);
}
