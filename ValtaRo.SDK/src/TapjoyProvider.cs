/*
 * Wraps the Tapjoy SDK as one provider for interstitials, rewarded videos, event tracking and
 * purchase tracking. Awake subscribes to the SDK's static callbacks. Initialize, which returns
 * early unless SetConsent(true) came first, loads the TapjoyUnity prefab and connects with the
 * first id. Cache methods create a placement and set a "while caching" flag. The callbacks find
 * that placement by name, set its ready flag and raise tracking events. Show methods check the
 * flag and IsContentReady before ShowContent, disabling touches until a dismiss or failure. A
 * finished video goes through HandleViewClosed, which grants the reward or reports failure.
 */
using UnityEngine;
using System;
using System.Collections;
using GARRILIA.Utils;
using TapjoyUnity;
using System.Collections.Generic;

public class TapjoyProvider : MonoBehaviour, IProvider, IProviderTracking, IAdsProvider, ILocationAdsProvider, IVideoAds, IVideoLocation, ICachedInterstitial, IManyPlacementsVideo, IVideoTracking, IInterstitialTracking, ITouchesDisablingPossible, IConsent
{
	#region consent
	/// <summary>
	/// Gates both Initialize methods and is set by SetConsent or ChangeConsent. It starts false, so
	/// nothing initializes unless consent is granted before Initialize is called.
	/// </summary>
	private bool consent = false;
	#endregion

	#region IProvider implementation

	/// <summary>
	/// Set only at the end of Initialize or InitializeTracking. Almost every cache, show,
	/// availability and log method returns early, with false or nothing, while it is false.
	/// </summary>
	private bool isInitialized = false;

	/// <summary>
	/// Filled with Tapjoy.Version only when the remote parameter PM_DEBUG_ON reads "TRUE" in any
	/// case; otherwise it stays null.
	/// </summary>
	public string PluginVersion {get; set;}
    private bool isProviderEnable = true;

	/// <summary>
	/// Raised just before ShowContent on a video placement, from both ShowVideoForCoin overloads,
	/// and never for interstitials.
	/// </summary>
	public event Action FalseBackFromBackgroundEvent;

	private void OnFalseBackFromBackground()
	{
		if (FalseBackFromBackgroundEvent != null)
		{
			FalseBackFromBackgroundEvent();
		}
	}

	/// <summary>
	/// Disable fires before an interstitial or video is shown. Enable fires on every content
	/// dismiss, on a video error, and when a show finds flagged content no longer ready.
	/// </summary>
	public event Action TouchesEnableEvent;
	public event Action TouchesDisableEvent;

	void OnTouchesEnable()
	{
		if (TouchesEnableEvent != null)
		{
			TouchesEnableEvent();
		}
	}

	void OnTouchesDisable()
	{
		if (TouchesDisableEvent != null)
		{
			TouchesDisableEvent();
		}
	}

	#region Tapjoy SDK events

	// The SDK raises its callbacks for every placement; each provider listens while it exists.
	void Awake()
	{
		TJPlacement.OnRequestSuccess += OnPlacementRequestSuccess;
		TJPlacement.OnContentReady += OnPlacementContentReady;
		TJPlacement.OnRequestFailure += OnPlacementRequestFailure;
		TJPlacement.OnContentShow += OnPlacementContentShow;
		TJPlacement.OnContentDismiss += OnPlacementContentDismiss;
		// The connect results are only logged; the show and cache paths check Tapjoy.IsConnected
		// each time instead.
		Tapjoy.OnConnectSuccess += TapjoyConnectInitSuccess;
		Tapjoy.OnConnectFailure += TapjoyConnectInitFail;
		Tapjoy.OnVideoStart += HandleVideoAdStarted;
		Tapjoy.OnVideoError += HandleVideoAdFailed;
		Tapjoy.OnVideoComplete += HandleVideoAdCompleted;
		Tapjoy.OnGetCurrencyBalanceResponse += HandleGetTapPointsSucceeded;
		Tapjoy.OnGetCurrencyBalanceResponseFailure += HandleGetTapPointsFailed;
		Tapjoy.OnSpendCurrencyResponse += HandleSpendTapPointsSucceeded;
		Tapjoy.OnSpendCurrencyResponseFailure += HandleSpendTapPointsFailed;
		Tapjoy.OnAwardCurrencyResponse += HandleAwardTapPointsSucceeded;
		Tapjoy.OnAwardCurrencyResponseFailure += HandleAwardTapPointsFailed;
		Tapjoy.OnEarnedCurrency += HandleTapPointsEarned;
	}

	void OnDestroy()
	{
		// Removes each handler that Awake added, so the static SDK events stop calling into this
		// object once Unity destroys it.
		TJPlacement.OnRequestSuccess -= OnPlacementRequestSuccess;
		TJPlacement.OnContentReady -= OnPlacementContentReady;
		TJPlacement.OnRequestFailure -= OnPlacementRequestFailure;
		TJPlacement.OnContentShow -= OnPlacementContentShow;
		TJPlacement.OnContentDismiss -= OnPlacementContentDismiss;
		Tapjoy.OnConnectSuccess -= TapjoyConnectInitSuccess;
		Tapjoy.OnConnectFailure -= TapjoyConnectInitFail;
		Tapjoy.OnVideoStart -= HandleVideoAdStarted;
		Tapjoy.OnVideoError -= HandleVideoAdFailed;
		Tapjoy.OnVideoComplete -= HandleVideoAdCompleted;
		Tapjoy.OnGetCurrencyBalanceResponse -= HandleGetTapPointsSucceeded;
		Tapjoy.OnGetCurrencyBalanceResponseFailure -= HandleGetTapPointsFailed;
		Tapjoy.OnSpendCurrencyResponse -= HandleSpendTapPointsSucceeded;
		Tapjoy.OnSpendCurrencyResponseFailure -= HandleSpendTapPointsFailed;
		Tapjoy.OnAwardCurrencyResponse -= HandleAwardTapPointsSucceeded;
		Tapjoy.OnAwardCurrencyResponseFailure -= HandleAwardTapPointsFailed;
		Tapjoy.OnEarnedCurrency -= HandleTapPointsEarned;
	}

	#endregion

	/// <summary>
	/// A successful request means the server answered, not that content exists, so each branch
	/// checks IsContentAvailable. Slots are matched by name in a fixed order: primary video, second
	/// video (only when enabled), custom video, interstitial, custom interstitial. The first match
	/// wins. For videos with content, only the cached event is raised; the ready flag waits for
	/// OnPlacementContentReady. Without content, the flag is cleared and the in-flight state ends.
	/// </summary>
	public void OnPlacementRequestSuccess(TJPlacement tapjoyPlacement)
	{
		if (BribeRio.DEBUG) BribeRio.Info("C#: OnPlacementRequestSuccess, for event: " + tapjoyPlacement.GetName());

		if (videoAdPlacement != null && tapjoyPlacement.GetName() == videoAdPlacement.GetName())
		{
			if (!videoAdPlacement.IsContentAvailable())
			{
				videoAdContent = videoAdPlacement.IsContentAvailable();
				whileCacheVideo = false;
				OnVideoCachedFailEvent("TJ");
			}
			else
			{
				OnVideoCachedSuccessfulEvent("TJ");
			}
		}
		else if (enableSecondVideoPlacement && videoAdPlacement_2 != null && tapjoyPlacement.GetName() == videoAdPlacement_2.GetName())
		{
			if(!videoAdPlacement_2.IsContentAvailable())
			{
				videoAdContent_2 = videoAdPlacement_2.IsContentAvailable();
				whileCacheVideo_2 = false;
				OnVideoCachedFailEvent("TJ");
			}
			else
			{
				OnVideoCachedSuccessfulEvent("TJ");
			}
		}
		else if (videoAdPlacementCustom != null && tapjoyPlacement.GetName() == videoAdPlacementCustom.GetName())
		{
			if (!videoAdPlacementCustom.IsContentAvailable())
			{
				videoAdContentCustom = videoAdPlacementCustom.IsContentAvailable();
				whileCacheVideoCustom = false;
				OnVideoCachedFailEvent("TJ");
			}
			else
			{
				OnVideoCachedSuccessfulEvent("TJ");
			}
		}
		else if (fullscreenAdPlacement != null && tapjoyPlacement.GetName() == fullscreenAdPlacement.GetName())
		{
			// Unlike the video branches, the interstitial flag is set from availability at once. A
			// no-content answer raises AdFailEvent as well as the cache-fail tracking event.
			hasCachedInterstitial = fullscreenAdPlacement.IsContentAvailable();
			whileCachingInterstitial = false;

			if (!fullscreenAdPlacement.IsContentAvailable())
			{
				OnAdFail();
				OnInterstitialCachedFailEvent("TJ");
			}
			else
			{
				OnInterstitialCachedSuccessfulEvent("TJ");
			}
		}
		else if (fullscreenAdPlacementCustom != null && tapjoyPlacement.GetName() == fullscreenAdPlacementCustom.GetName())
		{
			hasCachedInterstitialCustom = fullscreenAdPlacementCustom.IsContentAvailable();
			whileCachingInterstitialCustom = false;

			if (!fullscreenAdPlacementCustom.IsContentAvailable())
			{
				OnAdFail();
				OnInterstitialCachedFailEvent("TJ");
			}
			else
			{
				OnInterstitialCachedSuccessfulEvent("TJ");
			}
		}
	}

	/// <summary>
	/// A video slot is marked ready only while its request is still in flight. A ready callback
	/// that arrives after a failure, or after a success that found no content, is ignored.
	/// Interstitial slots are marked ready unconditionally.
	/// </summary>
	public void OnPlacementContentReady(TJPlacement tapjoyPlacement)
	{
		if (BribeRio.DEBUG) BribeRio.Info("C#: ContentIsReady for event: " + tapjoyPlacement.GetName());

		if (videoAdPlacement != null && tapjoyPlacement.GetName() == videoAdPlacement.GetName())
		{
			if(whileCacheVideo)
			{
				videoAdContent = true;
				whileCacheVideo = false;
			}
		}
		else if (enableSecondVideoPlacement && videoAdPlacement_2 != null && tapjoyPlacement.GetName() == videoAdPlacement_2.GetName())
		{
			if (whileCacheVideo_2)
			{
				videoAdContent_2 = true;
				whileCacheVideo_2 = false;
			}
		}
		else if (videoAdPlacementCustom != null && tapjoyPlacement.GetName() == videoAdPlacementCustom.GetName())
		{
			if (whileCacheVideoCustom)
			{
				videoAdContentCustom = true;
				whileCacheVideoCustom = false;
			}
		}
		else if (fullscreenAdPlacement != null && tapjoyPlacement.GetName() == fullscreenAdPlacement.GetName())
		{
			hasCachedInterstitial = true;
			whileCachingInterstitial = false;
		}
		else if (fullscreenAdPlacementCustom != null && tapjoyPlacement.GetName() == fullscreenAdPlacementCustom.GetName())
		{
			hasCachedInterstitialCustom = true;
			whileCachingInterstitialCustom = false;
		}
	}

	/// <summary>
	/// Video slots react only while their request is in flight, so a failure for an older placement
	/// with the same name changes nothing. Interstitial slots always clear both flags and report a
	/// cache failure, but unlike the no-content case they do not raise AdFailEvent.
	/// </summary>
	public void OnPlacementRequestFailure(TJPlacement tapjoyPlacement, string error)
    {
		if (BribeRio.DEBUG) BribeRio.Info("C#: SendEventFailed for event: " + tapjoyPlacement.GetName() + " with error: " + error);

		if (videoAdPlacement != null && tapjoyPlacement.GetName() == videoAdPlacement.GetName())
		{
			if (whileCacheVideo)
			{
				videoAdContent = false;
				whileCacheVideo = false;
				OnVideoCachedFailEvent("TJ");
			}
		}
		else if (enableSecondVideoPlacement && videoAdPlacement_2 != null && tapjoyPlacement.GetName() == videoAdPlacement_2.GetName())
		{
			if (whileCacheVideo_2)
			{
				videoAdContent_2 = false;
				whileCacheVideo_2 = false;
				OnVideoCachedFailEvent("TJ");
			}
		}
		else if (videoAdPlacementCustom != null && tapjoyPlacement.GetName() == videoAdPlacementCustom.GetName())
		{
			if (whileCacheVideoCustom)
			{
				videoAdContentCustom = false;
				whileCacheVideoCustom = false;
				OnVideoCachedFailEvent("TJ");
			}
		}
		else if (fullscreenAdPlacement != null && tapjoyPlacement.GetName() == fullscreenAdPlacement.GetName())
		{
			hasCachedInterstitial = false;
			whileCachingInterstitial = false;

			OnInterstitialCachedFailEvent("TJ");
		}
		else if (fullscreenAdPlacementCustom != null && tapjoyPlacement.GetName() == fullscreenAdPlacementCustom.GetName())
		{
			hasCachedInterstitialCustom = false;
			whileCachingInterstitialCustom = false;

			OnInterstitialCachedFailEvent("TJ");
		}
    }

	/// <summary>
	/// A video display is reported for the primary or second slot by name, without checking whether
	/// the second slot is enabled. The custom video slot is not matched. The interstitial is
	/// compared by reference with fullscreenAdPlacement, so a custom interstitial show raises no
	/// display event.
	/// </summary>
	public void OnPlacementContentShow(TJPlacement tapjoyPlacement)
	{
		if (BribeRio.DEBUG) BribeRio.Info("C#: ContentDidAppear for event: " + tapjoyPlacement.GetName());

		if (tapjoyPlacement != null && ((videoAdPlacement != null && tapjoyPlacement.GetName() == videoAdPlacement.GetName()) || (videoAdPlacement_2 != null && tapjoyPlacement.GetName() == videoAdPlacement_2.GetName())))
			OnVideoDisplayEvent("TJ");
		else if (tapjoyPlacement == fullscreenAdPlacement)
			OnInterstitialDisplayEvent("TJ");
    }

	/// <summary>
	/// Every dismiss re-enables touches. Interstitial dismissals end here; any other placement,
	/// such as a video, goes to HandleViewClosed, which acts only if a video was marked as
	/// displayed.
	/// </summary>
	public void OnPlacementContentDismiss(TJPlacement tapjoyPlacement)
    {
		if (BribeRio.DEBUG) BribeRio.Info("C#: ContentDidDisappear for event: " + tapjoyPlacement.GetName());

		OnTouchesEnable();

		// A shown interstitial is used up, so the next cache asks for a new one.
		if (fullscreenAdPlacement != null && tapjoyPlacement.GetName() == fullscreenAdPlacement.GetName())
		{
			hasCachedInterstitial = false;
			isAdShow = false;
			OnEndOfAd();
		}
		else if (fullscreenAdPlacementCustom != null && tapjoyPlacement.GetName() == fullscreenAdPlacementCustom.GetName())
		{
			hasCachedInterstitialCustom = false;
			isAdShow = false;
			OnEndOfAd();
		}
		else
		{
			HandleViewClosed();
		}
    }


	public void TapjoyConnectInitSuccess()
    {
		if (BribeRio.DEBUG) BribeRio.Info("C# TapJoy LOG: TapjoyConnectInitSuccess");
    }

	public void TapjoyConnectInitFail ()
	{
		if (BribeRio.DEBUG) BribeRio.Info("C# TapJoy LOG: TapjoyConnectInitFail");
	}

    /// <summary>
    /// Arms the check in WaitBeforeFailVideoAfterRelaunchOfApp. After the app resumes, a started
    /// video with no completion within two seconds is reported as canceled.
    /// </summary>
    public void HandleVideoAdStarted()
    {
    	if (BribeRio.DEBUG) BribeRio.Info("C#: HandleVideoAdStarted");
    	shouldCheckForMissingEvent = true;
    }

    /// <summary>
    /// Clearing isVideoDisplayed before reporting failure means a later dismiss passing through
    /// HandleViewClosed grants no reward for the same video.
    /// </summary>
    public void HandleVideoAdFailed(string errorMessage)
    {
		OnTouchesEnable();
    	if(BribeRio.DEBUG) BribeRio.Info("C#: HandleVideoAdFailed: "+errorMessage);
		isVideoDisplayed = false;

		OnFailWhileWathchingVideo();
    }

    /// <summary>
    /// Both this callback and the later dismiss call HandleViewClosed. The first call clears
    /// isVideoDisplayed, so the reward is raised once. The completion counts as the end-of-ad event
    /// only when the start callback was seen.
    /// </summary>
    public void HandleVideoAdCompleted()
    {
    	if(BribeRio.DEBUG) BribeRio.Info("C#: HandleVideoAdCompleted");

		if (shouldCheckForMissingEvent)
			eventForEndOfAdReceived = true;

    	HandleViewClosed();

		// A primary slot that still holds ready content is kept; CacheVideo refills the second slot.
		if (videoAdContent && videoAdPlacement.IsContentReady())
		{
			return;
		}

		// The in-flight flag is set before the request so that the ready callback for the new
		// placement is accepted. Unlike CacheVideoAd, this refill raises no GetVideoRequestEvent.
		whileCacheVideo = true;
		videoAdContent = false;
		// Otherwise a completed video refills the primary "video_unit" slot, whichever placement
		// was shown.
		videoAdPlacement = TJPlacement.CreatePlacement("video_unit");
		videoAdPlacement.RequestContent();
	}

    /// <summary>
    /// This is the answer to the GetCurrencyBalance call made in HandleViewClosed. The whole
    /// returned balance is passed to SpendCurrency. The reward raised to listeners is the fixed 1
    /// from HandleViewClosed, not this balance.
    /// </summary>
    void HandleGetTapPointsSucceeded(string currencyName, int points)
    {
		if (BribeRio.DEBUG)
		{
			BribeRio.Info("C#: HandleGetTapPointsSucceeded: " + points);
			BribeRio.Info("C#: currency name: " + currencyName);
		}

		Tapjoy.SpendCurrency(points);

		if (waitingForVideoReward)
		{
			waitingForVideoReward = false;
		}
    }

    public void HandleGetTapPointsFailed(string errorMessage)
    {
		if (BribeRio.DEBUG) BribeRio.Info("C#: HandleGetTapPointsFailed: " + errorMessage);

		// spendVideoAd is cleared here and by both spend responses, ending the balance round
		// started in HandleViewClosed.
		if (spendVideoAd)
		{
			spendVideoAd = false;
		}
    }

    public void HandleSpendTapPointsSucceeded(string currencyName, int points)
    {
		if (BribeRio.DEBUG) BribeRio.Info("C#: HandleSpendTapPointsSucceeded: " + points);

		if (spendVideoAd)
		{
			spendVideoAd = false;
		}
    }

    public void HandleSpendTapPointsFailed(string errorMessage)
    {
		if (BribeRio.DEBUG) BribeRio.Info("C#: HandleSpendTapPointsFailed: " + errorMessage);

		if (spendVideoAd)
		{
			spendVideoAd = false;
		}
    }

    public void HandleAwardTapPointsSucceeded(string currencyName, int balance)
    {
		if (BribeRio.DEBUG) BribeRio.Info("C#: HandleAwardTapPointsSucceeded: " + currencyName + ", " + balance);
    }

    public void HandleAwardTapPointsFailed(string errorMessage)
    {
		if (BribeRio.DEBUG) BribeRio.Info("C#: HandleAwardTapPointsFailed");
    }

    /// <summary>
    /// Earned-currency notices are forwarded as a video click tracking event tagged "TJ"; the
    /// points are only logged.
    /// </summary>
    public void HandleTapPointsEarned(string currencyName, int points)
    {
    	if(BribeRio.DEBUG) BribeRio.Info("C#: HandleTapPointsEarned: " + points);
		
		OnVideoClickEvent("TJ");
    }

    /// <summary>
    /// Acts only while a video is marked displayed, and clears that mark first so repeated calls
    /// grant at most one reward. A close less than one real second after ShowVideoForCoin counts as
    /// failure. For example, a start at 100.2 and a close at 100.9 give 0.7, which is below 1, so
    /// failure is raised and no balance is requested. Otherwise the balance is requested and
    /// success is raised with 1.
    /// </summary>
    public void HandleViewClosed()
    {
		if(BribeRio.DEBUG) BribeRio.Info("C#: HandleViewClosed ");
		
		if (isVideoDisplayed)
		{
			isVideoDisplayed = false;
			if (Time.realtimeSinceStartup - videoStartTime < 1)
            {
				OnFailWhileWathchingVideo();
                return;
            }

			spendVideoAd = true;

			Tapjoy.GetCurrencyBalance();
			
			OnVideoWatchedWithSuccess(1);
		}
    }

	/// <summary>
	/// Runs the same connect steps as Initialize, without the remote-config hook or the version
	/// lookup. It returns when consent is false, so SubjectToGDPR always receives false here. ids
	/// must hold at least one entry, because ids[0] is passed to Connect.
	/// </summary>
	public void InitializeTracking(Transform parent, string[] ids)
	{
		if (!consent) return;

		if (parent != null)
		{
			transform.parent = parent;
		}

		if (BribeRio.DEBUG) BribeRio.Info("START TAPJOY TRACKING INITIALIZE, parent=" + parent);

		// The prefab is loaded from Resources and parented under this provider, so it is destroyed
		// with it.
		var tapjoyObj = Instantiate(Resources.Load("PluginManager/Tapjoy/TapjoyUnity") as GameObject);

		tapjoyObj.name = "TapjoyUnity";
		tapjoyObj.transform.parent = transform;

		Tapjoy.SubjectToGDPR(!consent);

		if (BribeRio.DEBUG) Tapjoy.SetDebugEnabled(true);

		Tapjoy.Connect(ids[0]);

		isInitialized = true;

		if (BribeRio.DEBUG) BribeRio.Info("STOP TAPJOY TRACKING INITIALIZE");
	}

	public void Initialize(Transform parent, string[] ids)
	{
		if (!consent) return;

		if (parent != null)
		{
			transform.parent = parent;
		}

		if (BribeRio.DEBUG) BribeRio.Info("START TAPJOY INITIALIZE, parent=" + parent);

		var tapjoyObj = Instantiate(Resources.Load("PluginManager/Tapjoy/TapjoyUnity") as GameObject);

		tapjoyObj.name = "TapjoyUnity";
		tapjoyObj.transform.parent = transform;

		Tapjoy.SubjectToGDPR(!consent);

		if (BribeRio.DEBUG) Tapjoy.SetDebugEnabled(true);

		Tapjoy.Connect(ids[0]);
		// Reads PM_TJ_2ND_VIDEO_PLACEMENT on every configuration change. Only the exact string
		// "TRUE" turns the second video slot on, and no branch turns it off again.
		PlatformPluginManager.ConfigurationWasChangedEvent += delegate ()
		{
			var secondVid = PluginManager.GetRemoteParameter("PM_TJ_2ND_VIDEO_PLACEMENT");
			if (secondVid == "TRUE")
			{
				enableSecondVideoPlacement = true;
			}
		};

		isInitialized = true;

		// ToUpper makes this check case-insensitive, unlike the exact "TRUE" comparison for the
		// second video slot.
		if (PluginManager.GetRemoteParameter("PM_DEBUG_ON").ToUpper() == "TRUE")
		{
			PluginVersion = Tapjoy.Version;
			if (BribeRio.DEBUG) BribeRio.Info("TAPJOY UpdatePluginVersionName " + PluginVersion);
		}

		if (BribeRio.DEBUG) BribeRio.Info("STOP TAPJOY INITIALIZE");
	}
	
	#endregion

	#region IAdsProvider implementation

	/// <summary>
	/// AdFailEvent is raised when an interstitial request returns without content. EndOfAdEvent is
	/// raised when either interstitial slot is dismissed.
	/// </summary>
	public event Action AdFailEvent;
	public event Action EndOfAdEvent;
	public event Action EndOfMoreGamesEvent;

	private void OnEndOfAd()
	{
		if (EndOfAdEvent != null)
		{
			EndOfAdEvent();
		}
	}

	private void OnAdFail()
	{
		if (AdFailEvent != null)
		{
			AdFailEvent();
		}
	}

	private void OnEndOfMoreGames()
	{
		if (EndOfMoreGamesEvent != null)
		{
			EndOfMoreGamesEvent();
		}
	}

	public bool IsProviderEnable
    {
        get {return isProviderEnable;}
        set {isProviderEnable = value;}
    }

	public bool ShowAd(string variant)
	{
		if(!isInitialized)
		{
			return false;
		}

		// Showing needs content flagged and no request in flight. If that fails, a cache request
		// starts and the caller gets false. Flagged content that is no longer ready is unflagged,
		// touches come back on and the caller gets false.
		if (hasCachedInterstitial && !whileCachingInterstitial)
		{
			// When the SDK is not connected, this returns false without changing flags or starting
			// a cache request.
			if (!Tapjoy.IsConnected)
			{
				return false;
			}
			OnTouchesDisable();
			if (BribeRio.DEBUG) BribeRio.Info("SHOW TAPJOY AD start");

			// The ready flag can be stale, so readiness is checked again right before ShowContent.
			if (fullscreenAdPlacement.IsContentReady())
			{
				isAdShow = true;
				fullscreenAdPlacement.ShowContent();
			}
			else
			{
				if (BribeRio.DEBUG) BribeRio.Info("-----> INTERSTITIAL NOT CACHED!!!! <-------");
				hasCachedInterstitial = false;
				OnTouchesEnable();
				return false;
			}

			if (BribeRio.DEBUG) BribeRio.Info("SHOW TAPJOY AD end");
			return true;
		}
		else
		{
			// The variant is only forwarded for tracking; the default slot always requests the
			// "ad_unit" placement.
			CacheInterstitial(variant);
			return false;
		}
	}

	#endregion

	public bool ShowMoreGames(string variant)
	{
		return false;
	}

	/// <summary>
	/// Always false, whatever is cached. The real interstitial state comes from
	/// IsInterstitialCached.
	/// </summary>
	public bool IsCached
	{
		get
		{
			return false;
		}
	}

	/// <summary>
	/// True from an interstitial's ShowContent until either interstitial slot is dismissed.
	/// </summary>
	public bool IsAdShowed
	{
		get
		{
			return isAdShow;
		}
	}

	/// <summary>
	/// Works like ShowAd on the custom slot, using the location name as both the tracking variant
	/// and the Tapjoy placement name. The slot holds one placement at a time. If "shop" is cached
	/// and "menu" is asked for, "shop" is shown.
	/// </summary>
	public bool ShowAdWithLocation(string locationName)
	{
		if(!isInitialized)
		{
			return false;
		}
		if (hasCachedInterstitialCustom && !whileCachingInterstitialCustom)
		{
			if (!Tapjoy.IsConnected)
			{
				return false;
			}
			OnTouchesDisable();
			if (BribeRio.DEBUG) BribeRio.Info("SHOW TAPJOY AD start");
			
			if (fullscreenAdPlacementCustom.IsContentReady())
			{
				isAdShow = true;
				fullscreenAdPlacementCustom.ShowContent();
			}
			else
			{
				if (BribeRio.DEBUG) BribeRio.Info("-----> INTERSTITIAL NOT CACHED!!!! <-------");
				hasCachedInterstitialCustom = false;
				OnTouchesEnable();
				return false;
			}
			
			if (BribeRio.DEBUG) BribeRio.Info("SHOW TAPJOY AD end");
			return true;
		}
		else
		{
			CacheInterstitial(locationName, locationName);
			return false;
		}
	}

	public bool ShowMoreGamesWithLocation(string locationName)
	{
		return false;
	}

	#region ICachedInterstitials implementation

	/// <summary>
	/// This is a no-op while uninitialized, without advertising consent from ConsentManager, when
	/// content is already flagged, or while a request is in flight. Repeated calls made while
	/// waiting therefore create no extra placements.
	/// </summary>
	public void CacheInterstitial(string variant)
	{
		if (!isInitialized)
		{
			return;
		}
		if (!ConsentManager.Instance.HasConsent(ConsentType.advertisements))
		{
			return;
		}

		if (!hasCachedInterstitial && !whileCachingInterstitial)
		{
			OnGetInterstitialRequestEvent("TJ", variant);

			if (BribeRio.DEBUG) BribeRio.Info("TRYING TO CACHE TapJoy INTERSTITIAL!!!!!!!!!!");

			whileCachingInterstitial = true;

			fullscreenAdPlacement = TJPlacement.CreatePlacement("ad_unit");
			fullscreenAdPlacement.RequestContent();
		}
	}

	/// <summary>
	/// Same guards as the default slot, with the placement name supplied by the caller. A call
	/// naming another placement is ignored while the custom slot is flagged or in flight.
	/// </summary>
	public void CacheInterstitial(string variant, string placement)
	{
		if (!isInitialized)
		{
			return;
		}
		if (!ConsentManager.Instance.HasConsent(ConsentType.advertisements))
		{
			return;
		}

		if (!hasCachedInterstitialCustom && !whileCachingInterstitialCustom)
		{
			OnGetInterstitialRequestEvent("TJ", variant);
			
			if (BribeRio.DEBUG) BribeRio.Info("TRYING TO CACHE TapJoy INTERSTITIAL!!!!!!!!!!");
			
			whileCachingInterstitialCustom = true;
			
			fullscreenAdPlacementCustom = TJPlacement.CreatePlacement(placement);
			fullscreenAdPlacementCustom.RequestContent();
		}
	}

	/// <summary>
	/// Reflects only the default slot's flag, without checking IsContentReady, so ShowAd can still
	/// return false after this returns true.
	/// </summary>
	public bool IsInterstitialCached()
	{
		if (! isInitialized)
		{
			return false;
		}

		if (!ConsentManager.Instance.HasConsent(ConsentType.advertisements))
		{
			return false;
		}

		return hasCachedInterstitial;
	}

	#endregion
	
	#region IVideoAds implementation

	/// <summary>
	/// Performs no in-flight check itself. CacheVideo checks whileCacheVideo first, while
	/// ShowVideoForCoin calls this directly when nothing is ready. Each call replaces
	/// videoAdPlacement with a fresh placement.
	/// </summary>
	void CacheVideoAd(string variant)
	{
		if (!isInitialized)
		{
			return;
		}

		OnGetVideoRequestEvent("TJ", variant);
		whileCacheVideo = true;
		videoAdPlacement = TJPlacement.CreatePlacement("video_unit");
		videoAdPlacement.RequestContent();
	}

	/// <summary>
	/// Has no initialization check of its own; it is only reached from CacheVideo after that
	/// method's guards pass.
	/// </summary>
	void CacheVideoAd_2(string variant)
	{
		OnGetVideoRequestEvent("TJ", variant);
		whileCacheVideo_2 = true;
		videoAdPlacement_2 = TJPlacement.CreatePlacement("video_unit_2");
		videoAdPlacement_2.RequestContent();
	}

	public event Action<int> VideoWatchedWithSuccessEvent;
	public event Action FailWhileWathchingVideoEvent;
	public event Action VideoWatchingCaneceledEvent;

	private void OnVideoWatchingCaneceled()
	{
		if (VideoWatchingCaneceledEvent != null)
		{
			VideoWatchingCaneceledEvent();
		}
	}

	private void OnVideoWatchedWithSuccess(int points)
	{
		if (VideoWatchedWithSuccessEvent != null)
		{
			VideoWatchedWithSuccessEvent(points);
		}
	}

	private void OnFailWhileWathchingVideo()
	{
		if (FailWhileWathchingVideoEvent != null)
		{
			FailWhileWathchingVideoEvent();
		}
	}

	public bool IsVideoEnable
    {
        get {return isVideoEnable;}
        set {isVideoEnable = value;}
    }

	public PMVideoAvailability Availability {
		get {
			return PMVideoAvailability.after_cache;
		}
	}

	/// <summary>
	/// videoAdContent becomes true only in a ready callback that matched videoAdPlacement, so the
	/// short-circuit keeps IsContentReady off a null placement. The second slot counts only when
	/// enabled.
	/// </summary>
	public bool IsVideoAvailable()
	{
		if(!isInitialized)
		{
			return false;
		}

		if (!ConsentManager.Instance.HasConsent(ConsentType.advertisements))
		{
			return false;
		}

		if (!Tapjoy.IsConnected)
		{
			return false;
		}

		if (videoAdContent && videoAdPlacement.IsContentReady())
		{
			return true;
		}
		else if (enableSecondVideoPlacement && videoAdContent_2 && videoAdPlacement_2.IsContentReady())
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Without initialization or advertising consent, the cache-fail event is raised directly,
	/// bypassing the debug log in OnVideoCachedFailEvent. When the SDK is not connected, the method
	/// returns silently with no event. Example: with the second slot enabled, primary ready and
	/// second not, the second branch requests "video_unit_2" unless it is already in flight.
	/// </summary>
	public void CacheVideo(string variant)
	{
		if (!isInitialized)
		{
			if(VideoCachedFailEvent != null)
            {
                VideoCachedFailEvent("TJ");
            }
            return;
		}

		if (!ConsentManager.Instance.HasConsent(ConsentType.advertisements))
		{
			if(VideoCachedFailEvent != null)
            {
                VideoCachedFailEvent("TJ");
            }
            return;
		}

		if (!Tapjoy.IsConnected)
		{
			return;
		}

		// With the primary slot ready and the second one off or ready too, nothing is requested.
		// When one slot is ready, the other one is filled. Otherwise the primary slot is requested.
		if (videoAdContent && videoAdPlacement.IsContentReady() && (!enableSecondVideoPlacement || videoAdContent_2 && videoAdPlacement_2.IsContentReady()))
		{
			return;
		}
		else if (enableSecondVideoPlacement && videoAdContent && videoAdPlacement.IsContentReady())
		{
			if (!whileCacheVideo_2)
			{
				CacheVideoAd_2(variant);
			}
		}
		else if (enableSecondVideoPlacement && videoAdContent_2 && videoAdPlacement_2.IsContentReady())
		{
			if (!whileCacheVideo)
			{
				CacheVideoAd(variant);
			}
		}
		else
		{
			if (!whileCacheVideo)
			{
				CacheVideoAd(variant);
			}
		}
	}

	/// <summary>
	/// The primary slot is tried before the second. With neither ready, a new primary request
	/// starts and failure reaches the caller through a coroutine at the end of the frame.
	/// waitingForVideoReward is set on the primary path but not on the second.
	/// </summary>
	public void ShowVideoForCoin(string variant)
	{
		if (!isInitialized)
		{
			return;
		}

		if (!Tapjoy.IsConnected)
		{
			StartCoroutine(WaitBeforeVideoFail());
			return;
		}

		if (videoAdContent && videoAdPlacement.IsContentReady())
		{
			OnTouchesDisable();
			isVideoDisplayed = true;
			// The start time feeds the one-second threshold in HandleViewClosed.
			videoStartTime = Time.realtimeSinceStartup;
        	OnFalseBackFromBackground();
			waitingForVideoReward = true;
			videoAdPlacement.ShowContent();
		}
		else if (enableSecondVideoPlacement && videoAdContent_2 && videoAdPlacement_2.IsContentReady())
		{
			OnTouchesDisable();
			isVideoDisplayed = true;
			videoStartTime = Time.realtimeSinceStartup;
        	OnFalseBackFromBackground();
			videoAdPlacement_2.ShowContent();
		}
		else
		{
			CacheVideoAd(variant);
			StartCoroutine(WaitBeforeVideoFail());
		}
	}

	/// <summary>
	/// The placement argument is not compared; the answer is about whichever custom placement was
	/// requested last.
	/// </summary>
	public bool IsVideoAvailable(string placement)
	{
		if(!isInitialized)
		{
			return false;
		}

		if (!ConsentManager.Instance.HasConsent(ConsentType.advertisements))
		{
			return false;
		}
		
		if (!Tapjoy.IsConnected)
		{
			return false;
		}

		if (videoAdContentCustom && videoAdPlacementCustom.IsContentReady())
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Same guards as CacheVideo, but only for the custom slot. A different placement name is not
	/// requested while the slot is ready or in flight.
	/// </summary>
	public void CacheVideo(string variant, string placement)
	{
		if (!isInitialized)
		{
			if(VideoCachedFailEvent != null)
            {
                VideoCachedFailEvent("TJ");
            }
            return;
		}

		if (!ConsentManager.Instance.HasConsent(ConsentType.advertisements))
		{
			if(VideoCachedFailEvent != null)
            {
                VideoCachedFailEvent("TJ");
            }
            return;
		}
		
		if (!Tapjoy.IsConnected)
		{
			return;
		}
		
		if (videoAdContentCustom && videoAdPlacementCustom.IsContentReady())
		{
			return;
		}
		else
		{
			if (!whileCacheVideoCustom)
			{
				CacheVideoAd(variant, placement);
			}
		}
	}

	/// <summary>
	/// Replaces the custom slot's placement with one for the given name and marks it in flight, so
	/// only its callbacks are accepted.
	/// </summary>
	void CacheVideoAd(string variant, string placement)
	{
		if (!isInitialized)
		{
			return;
		}

		OnGetVideoRequestEvent("TJ", variant);
		whileCacheVideoCustom = true;
		videoAdPlacementCustom = TJPlacement.CreatePlacement(placement);
		videoAdPlacementCustom.RequestContent();
	}

	/// <summary>
	/// Custom-slot counterpart of ShowVideoForCoin. A missing or stale slot triggers a request for
	/// the given placement, then a failure reported after the frame ends.
	/// </summary>
	public void ShowVideoForCoin(string variant, string placement)
	{
		if (!isInitialized)
		{
			return;
		}

		if (!Tapjoy.IsConnected)
		{
			StartCoroutine(WaitBeforeVideoFail());
			return;
		}
		
		if (videoAdContentCustom && videoAdPlacementCustom.IsContentReady())
		{
			OnTouchesDisable();
			isVideoDisplayed = true;
			videoStartTime = Time.realtimeSinceStartup;
        	OnFalseBackFromBackground();
			waitingForVideoReward = true;
			videoAdPlacementCustom.ShowContent();
		}
		else
		{
			CacheVideoAd(variant, placement);
			StartCoroutine(WaitBeforeVideoFail());
		}
		
	}

	#endregion IVideoAds implementation

	#region IVideoTracking implementation

	/// <summary>
	/// Every event raised by this provider carries the tag "TJ".
	/// </summary>
	public event Action<string> VideoCachedSuccessfulEvent;
	public event Action<string> VideoCachedFailEvent;
	public event Action<string> VideoClickEvent;
	public event Action<string> VideoDisplayEvent;
	public event Action<string, string> GetVideoRequestEvent;

	protected virtual void OnGetVideoRequestEvent(string providerTag, string variant)
	{
		if (BribeRio.DEBUG) BribeRio.Info("-----> Reporting OnGetVideoRequestEvent for: " + providerTag);
		
		if (GetVideoRequestEvent != null)
		{
			GetVideoRequestEvent(providerTag, variant);
		}
	}

	protected virtual void OnVideoCachedSuccessfulEvent(string providerTag)
	{
		if (BribeRio.DEBUG) BribeRio.Info("-----> Reporting OnVideoCachedSuccessfulEvent for: " + providerTag);
		
		if (VideoCachedSuccessfulEvent != null)
		{
			VideoCachedSuccessfulEvent(providerTag);
		}
	}
	
	protected virtual void OnVideoCachedFailEvent(string providerTag)
	{
		if (BribeRio.DEBUG) BribeRio.Info("-----> Reporting OnVideoCachedFailEvent for: " + providerTag);
		
		if (VideoCachedFailEvent != null)
		{
			VideoCachedFailEvent(providerTag);
		}
	}
	
	protected virtual void OnVideoClickEvent(string providerTag)
	{
		if (BribeRio.DEBUG) BribeRio.Info("-----> Reporting OnVideoClickEvent for: " + providerTag);
		
		if (VideoClickEvent != null)
		{
			VideoClickEvent(providerTag);
		}
	}

	protected virtual void OnVideoDisplayEvent(string providerTag)
	{
		if (BribeRio.DEBUG) BribeRio.Info("-----> Reporting OnVideoDisplayEvent for: " + providerTag);
		
		if (VideoDisplayEvent != null)
		{
			VideoDisplayEvent(providerTag);
		}
	}
	#endregion

	/// <summary>
	/// Checks flags only, without IsContentReady, and ignores the custom video and interstitial
	/// slots. With the second slot disabled and the primary flagged, it returns true. With it
	/// enabled, both slots must be flagged.
	/// </summary>
	public bool AreAllPlacementCached()
	{
		if(!enableSecondVideoPlacement && videoAdContent)
		{
			return true;
		}
		if (videoAdContent && videoAdContent_2)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Defers the failure to the end of the frame, so listeners hear it after the show call has
	/// returned.
	/// </summary>
	IEnumerator WaitBeforeVideoFail()
	{
		yield return new WaitForEndOfFrame();
		OnFailWhileWathchingVideo();
	}

	public void LogEvent(string eventName)
	{
		if (!isInitialized)
		{
			return;
		}

		if (BribeRio.DEBUG)
		{
			BribeRio.Info("Tapjoy LogEvent " + eventName);
		}

		// When not connected, the event is dropped without queuing or reporting.
		if (Tapjoy.IsConnected)
		{
			Tapjoy.TrackEvent(eventName, 0L);
		}
	}
	
	/// <summary>
	/// Only the first key in the dictionary's enumeration order is sent, as the parameter name,
	/// with its value parsed as an int (non-numeric values become 0). Example: {"level":"12"}
	/// becomes TrackEvent("EVENT", eventName, "level", null, 12). An empty dictionary falls back to
	/// the plain event.
	/// </summary>
	public void LogEvent(string eventName, Dictionary<string, string> parameters)
	{
		if (!isInitialized)
		{
			return;
		}

		if (BribeRio.DEBUG)
		{ 
			BribeRio.Info("Tapjoy LogEvent " + eventName);
		}
		
		if (Tapjoy.IsConnected)
		{
			if (parameters.Count > 0)
			{
				string[] parametersKeys = new string[parameters.Count];
				parameters.Keys.CopyTo(parametersKeys, 0);
				int value = 0;
				if (!int.TryParse(parameters[parametersKeys[0]], out value))
				{
					value = 0;
				}
				Tapjoy.TrackEvent("EVENT", eventName, parametersKeys[0], null, value);
			}
			else
			{
				Tapjoy.TrackEvent(eventName, 0L);
			}
		}
	}

	#region IInterstitialTracking implementation
	
	public event Action<string> InterstitialCachedSuccessfulEvent;
	public event Action<string> InterstitialCachedFailEvent;
	public event Action<string> InterstitialClickedEvent;
	public event Action<string> InterstitialDisplayEvent;
	public event Action<string, string> GetInterstitialRequestEvent;
	
	private void OnGetInterstitialRequestEvent(string providerTag, string variant)
	{
		if (BribeRio.DEBUG) BribeRio.Info("-----> Reporting GetInterstitialRequestEvent for: " + providerTag);
		
		if (GetInterstitialRequestEvent != null)
		{
			GetInterstitialRequestEvent(providerTag, variant);
		}
	}
	
	private void OnInterstitialCachedSuccessfulEvent(string providerTag)
	{
		if (BribeRio.DEBUG) BribeRio.Info("-----> Reporting OnInterstitialCachedSuccessfulEvent for: " + providerTag);
		
		if (InterstitialCachedSuccessfulEvent != null)
		{
			InterstitialCachedSuccessfulEvent(providerTag);
		}
	}
	
	private void OnInterstitialCachedFailEvent(string providerTag)
	{
		if (BribeRio.DEBUG) BribeRio.Info("-----> Reporting OnInterstitialCachedFailEvent for: " + providerTag);
		
		if (InterstitialCachedFailEvent != null)
		{
			InterstitialCachedFailEvent(providerTag);
		}
	}
	
	private void OnInterstitialClickedEvent(string providerTag)
	{
		if (BribeRio.DEBUG) BribeRio.Info("-----> Reporting OnInterstitialClickedEvent for: " + providerTag);
		
		if (InterstitialClickedEvent != null)
		{
			InterstitialClickedEvent(providerTag);
		}
	}

	
	private void OnInterstitialDisplayEvent(string providerTag)
	{
		if (BribeRio.DEBUG) BribeRio.Info("-----> Reporting OnInterstitialDisplayEvent for: " + providerTag);
		
		if (InterstitialDisplayEvent != null)
		{
			InterstitialDisplayEvent(providerTag);
		}
	}
	#endregion

	/// <summary>
	/// Only a resume starts the check. The coroutine is started by name, so it runs on this
	/// component.
	/// </summary>
	void OnApplicationPause(bool pause)
	{
		if (!pause)
		{
			StartCoroutine("WaitBeforeFailVideoAfterRelaunchOfApp");
		}
	}

	/// <summary>
	/// Waits two real seconds, so timeScale has no effect. If a video started but no completion
	/// arrived, the watch is reported canceled. Both flags are then reset, so each check covers one
	/// resume only.
	/// </summary>
	IEnumerator WaitBeforeFailVideoAfterRelaunchOfApp()
	{
		yield return new WaitForSecondsRealtime(2f);

		if (shouldCheckForMissingEvent && !eventForEndOfAdReceived)
		{
    		if (BribeRio.DEBUG) BribeRio.Info("C#: Haven't received events for end of ad. Calling OnVideoWatchingCaneceled");
			OnVideoWatchingCaneceled();
		}

		eventForEndOfAdReceived = false;
		shouldCheckForMissingEvent = false;
	}

	/// <summary>
	/// Static, so it ignores any instance's initialization and consent. Tracking stays on unless
	/// the remote parameter is exactly "FALSE".
	/// </summary>
	public static void TrackPurchaseIOS(string productId, string currencyCode, double productPrice, string transactionId, string campaignId = null)
	{
		if (PluginManager.GetRemoteParameter("PM_TJ_TRACK_IAP") != "FALSE")
		{
			Tapjoy.TrackPurchaseInAppleAppStore(productId, currencyCode, productPrice, transactionId, campaignId);
		}
	}

	/// <summary>
	/// Same remote gate as the iOS path; the last argument to the store call is always null.
	/// </summary>
	public static void TrackPurchaseAndroid(string skuDetails, string purchaseData, string dataSignature)
	{
		if (PluginManager.GetRemoteParameter("PM_TJ_TRACK_IAP") != "FALSE")
		{
			Tapjoy.TrackPurchaseInGooglePlayStore(skuDetails, purchaseData, dataSignature, null);
		}
	}

	/// <summary>
	/// Each video slot has a pair of flags. The content flag means a ready callback arrived for its
	/// last request, and the while flag means that request is still in flight.
	/// </summary>
	private bool videoAdContent = false;
	private bool whileCacheVideo = false;

	/// <summary>
	/// Stays false until the configuration-change handler from Initialize reads "TRUE".
	/// </summary>
	private bool enableSecondVideoPlacement = false;
	private bool videoAdContent_2 = false;
	private bool whileCacheVideo_2 = false;

	private bool videoAdContentCustom = false;
	private bool whileCacheVideoCustom = false;

	/// <summary>
	/// Each placement stays null until its first cache call, and every later request replaces it
	/// with a new object.
	/// </summary>
	private TJPlacement videoAdPlacement = null;
	private TJPlacement videoAdPlacement_2 = null;
	private TJPlacement videoAdPlacementCustom = null;
	private TJPlacement fullscreenAdPlacement = null;
	private TJPlacement fullscreenAdPlacementCustom = null;
	/// <summary>
	/// Set when a video is shown and cleared by a video error or HandleViewClosed; the reward
	/// depends on it.
	/// </summary>
	private bool isVideoDisplayed = false;
	private bool spendVideoAd = false;
	private bool isAdShow = false;
	private bool isVideoEnable = true;

	/// <summary>
	/// Time.realtimeSinceStartup, in seconds, captured just before a video's ShowContent.
	/// </summary>
	float videoStartTime;
	bool waitingForVideoReward = false;
	int touchesSamfor = 0;

	/// <summary>
	/// Interstitial slot flags: "has" means content was reported for the last request, and "while"
	/// means a request is in flight. A dismiss clears "has".
	/// </summary>
	private bool hasCachedInterstitial = false;
	private bool whileCachingInterstitial = false;

	private bool hasCachedInterstitialCustom = false;
	private bool whileCachingInterstitialCustom = false;

	/// <summary>
	/// Together these detect a video that started but never reported completion after the app
	/// resumed.
	/// </summary>
	private bool eventForEndOfAdReceived = false;
	private bool shouldCheckForMissingEvent = false;

	/// <summary>
	/// Only stores the value, without informing the SDK, so it must come before Initialize to allow
	/// initialization.
	/// </summary>
	public void SetConsent(bool hasConsent)
	{
		consent = hasConsent;
	}

	/// <summary>
	/// Also forwards the new value to the SDK at once. Granting consent here after Initialize
	/// returned early does not initialize the provider.
	/// </summary>
	public void ChangeConsent(bool changeConsent)
	{
		consent = changeConsent;
		Tapjoy.SubjectToGDPR(!consent);
	}
}
