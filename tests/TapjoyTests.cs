/*
 * Tests TapjoyProvider directly, without starting Core. Each test gets a new provider on a
 * GameObject named Ads, starts from an empty remote configuration and records each provider event
 * as a short string in events. The tests can then assert exact event order. Start grants both the
 * provider's and ConsentManager's advertisement consent before initializing with an app key.
 * TAPJOY_NO_FILL and TAPJOY_VIDEO_SECONDS change fill and video length, and Dispose clears them
 * and destroys the created objects.
 */
using System;
using System.Collections.Generic;
using TapjoyUnity;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class TapjoyTests : CoreTest
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own provider and
        /// GameObject.
        /// </summary>
        private readonly TapjoyProvider tapjoy = new GameObject("Ads").AddComponent<TapjoyProvider>();
        private readonly List<string> events = new List<string>();

        public TapjoyTests()
        {
            // Remote settings are passed as a dictionary. Tests that need one, such as PM_DEBUG_ON
            // or PM_TJ_TRACK_IAP, pass it again after this empty one.
            PlatformPluginManager.OnConfigurationReceived(new Dictionary<string, string>());
            tapjoy.AdFailEvent += () => events.Add("ad fail");
            tapjoy.InterstitialCachedSuccessfulEvent += tag => events.Add("interstitial cached");
            tapjoy.InterstitialCachedFailEvent += tag => events.Add("interstitial cache failed");
            tapjoy.InterstitialDisplayEvent += tag => events.Add("interstitial display");
            tapjoy.EndOfAdEvent += () => events.Add("end of ad");
            tapjoy.TouchesDisableEvent += () => events.Add("touches off");
            tapjoy.TouchesEnableEvent += () => events.Add("touches on");
            tapjoy.GetVideoRequestEvent += (tag, variant) => events.Add("video request");
            tapjoy.VideoCachedSuccessfulEvent += tag => events.Add("video cached");
            tapjoy.VideoCachedFailEvent += tag => events.Add("video cache failed");
            tapjoy.VideoWatchedWithSuccessEvent += points => events.Add("reward " + points);
            tapjoy.FailWhileWathchingVideoEvent += () => events.Add("video fail");
            tapjoy.VideoWatchingCaneceledEvent += () => events.Add("video canceled");
        }

        public override void Dispose()
        {
            UnityEngine.Object.Destroy(tapjoy.gameObject);
            UnityEngine.Object.Destroy(GameObject.Find("StandInRunner"));
            Environment.SetEnvironmentVariable("TAPJOY_NO_FILL", null);
            Environment.SetEnvironmentVariable("TAPJOY_VIDEO_SECONDS", null);
            base.Dispose();
        }

        private void Start(string appKey = "app-key")
        {
            // Both consents are set before Initialize. NothingStartsWithoutConsent shows that
            // ConsentManager's consent alone connects nothing.
            tapjoy.SetConsent(true);
            ConsentManager.Instance.SetConsent(ConsentType.advertisements, true);
            tapjoy.Initialize(null, new[] { appKey });
        }

        private void CacheVideo()
        {
            tapjoy.CacheVideo("shop");
            // Waits until the default video placement reports a video ready.
            RunUntil(tapjoy.IsVideoAvailable);
        }

        [Fact]
        public void NothingStartsWithoutConsent()
        {
            // Only ConsentManager's consent is given, not the provider's. Nothing connects, ShowAd
            // returns false, and the only event is the failed video cache.
            ConsentManager.Instance.SetConsent(ConsentType.advertisements, true);
            tapjoy.Initialize(null, new[] { "app-key" });
            tapjoy.InitializeTracking(null, new[] { "app-key" });
            tapjoy.CacheVideo("shop");
            Assert.DoesNotContain(Logs, l => l.StartsWith("Tapjoy Connect"));
            Assert.False(tapjoy.ShowAd("menu"));
            Assert.Equal(new[] { "video cache failed" }, events);
        }

        [Fact]
        public void InitializeConnectsAndRecordsTheVersionWhenDebugIsOn()
        {
            // With PM_DEBUG_ON set, a successful connect also records Tapjoy.Version as
            // PluginVersion.
            PlatformPluginManager.OnConfigurationReceived(new Dictionary<string, string> { { "PM_DEBUG_ON", "true" } });
            Start();
            Assert.Contains("Tapjoy Connect succeeded", Logs);
            Assert.True(Tapjoy.IsConnected);
            Assert.Equal(Tapjoy.Version, tapjoy.PluginVersion);
        }

        [Fact]
        public void InitializeTrackingConnectsAndEventsAreTracked()
        {
            // Tracking needs only the provider's consent.
            tapjoy.SetConsent(true);
            tapjoy.InitializeTracking(null, new[] { "app-key" });
            Assert.Contains("Tapjoy Connect succeeded", Logs);
            tapjoy.LogEvent("level_up");
            // The expected lines show "level" with 12 for the first parameter set. For the second
            // set they show "name" with 0, although its value was "forest". An event without
            // parameters logs only its name and 0.
            tapjoy.LogEvent("level_up", new Dictionary<string, string> { { "level", "12" }, { "stars", "3" } });
            tapjoy.LogEvent("level_up", new Dictionary<string, string> { { "name", "forest" } });
            Assert.Contains("Tapjoy TrackEvent level_up 0", Logs);
            Assert.Contains("Tapjoy TrackEvent EVENT level_up level  12", Logs);
            Assert.Contains("Tapjoy TrackEvent EVENT level_up name  0", Logs);

            // Withdrawing consent logs SubjectToGDPR as True.
            tapjoy.ChangeConsent(false);
            Assert.Contains("Tapjoy SubjectToGDPR True", Logs);
        }

        [Fact]
        public void PurchasesAreTrackedUnlessSwitchedOff()
        {
            // The purchase-tracking methods are static and work without Initialize. Setting
            // PM_TJ_TRACK_IAP to FALSE switches their logging off completely.
            TapjoyProvider.TrackPurchaseAndroid("coins_small", "{}", "sig");
            TapjoyProvider.TrackPurchaseIOS("coins_small", "USD", 0.99, "t1");
            Assert.Contains("Tapjoy TrackPurchaseInGooglePlayStore coins_small", Logs);
            Assert.Contains("Tapjoy TrackPurchaseInAppleAppStore coins_small 0.99 USD", Logs);

            Logs.Clear();
            PlatformPluginManager.OnConfigurationReceived(new Dictionary<string, string> { { "PM_TJ_TRACK_IAP", "FALSE" } });
            TapjoyProvider.TrackPurchaseAndroid("coins_small", "{}", "sig");
            TapjoyProvider.TrackPurchaseIOS("coins_small", "USD", 0.99, "t1");
            Assert.Empty(Logs);
        }

        [Fact]
        public void InterstitialIsCachedShownAndCachedAnewAfterItsEnd()
        {
            Start();
            // No interstitial is cached yet, so ShowAd returns false. The loop then waits for one
            // to arrive without calling CacheInterstitial first.
            Assert.False(tapjoy.ShowAd("menu"));
            // Two rounds show that an ad can be cached and shown again after the previous one has
            // ended.
            for (int i = 0; i < 2; i++)
            {
                RunUntil(tapjoy.IsInterstitialCached);
                Assert.True(tapjoy.ShowAd("menu"));
                Assert.True(tapjoy.IsAdShowed);
                RunUntil(() => events.Contains("end of ad"));
                // The stand-in plays every content as a video, and a completed video refills the video slot.
                events.RemoveAll(e => e.StartsWith("video"));
                // Expected order: cached, touches off, display, touches on, end of ad. Afterwards
                // nothing is cached, so the next round calls CacheInterstitial explicitly.
                Assert.Equal(new[] { "interstitial cached", "touches off", "interstitial display", "touches on", "end of ad" }, events);
                Assert.False(tapjoy.IsAdShowed);
                Assert.False(tapjoy.IsInterstitialCached());
                events.Clear();
                tapjoy.CacheInterstitial("menu");
            }
        }

        [Fact]
        public void InterstitialNoLongerReadyIsNotReportedShown()
        {
            Start();
            tapjoy.CacheInterstitial("menu");
            RunUntil(tapjoy.IsInterstitialCached);
            Assert.True(tapjoy.ShowAd("menu"));
            // Showing the same interstitial again returns false but still raises touches off, and
            // no second display.
            Assert.False(tapjoy.ShowAd("menu"));
            Assert.Equal(new[] { "interstitial cached", "touches off", "interstitial display", "touches off", "touches on" }, events.FindAll(e => !e.StartsWith("video")));
        }

        [Fact]
        public void InterstitialNeedsTheAdvertisementsConsent()
        {
            Start();
            // Advertisement consent is withdrawn after Start. CacheInterstitial then raises
            // nothing and caches nothing within 0.1 s.
            ConsentManager.Instance.SetConsent(ConsentType.advertisements, false);
            tapjoy.CacheInterstitial("menu");
            Engine.RunFor(0.1f);
            Assert.Empty(events);
            Assert.False(tapjoy.IsInterstitialCached());
        }

        [Fact]
        public void EmptyInterstitialRaisesAdFailThenCacheFailure()
        {
            // With no fill, caching raises AdFail first and then the interstitial cache failure.
            Environment.SetEnvironmentVariable("TAPJOY_NO_FILL", "ad_unit");
            Start();
            tapjoy.CacheInterstitial("menu");
            RunUntil(() => events.Count == 2);
            Assert.Equal(new[] { "ad fail", "interstitial cache failed" }, events);
            Assert.False(tapjoy.IsInterstitialCached());
        }

        [Fact]
        public void InterstitialAtALocation()
        {
            Start();
            // The location variant returns false until an interstitial has been cached. After an
            // ad ends, the test must wait for a second cached event before showing again.
            Assert.False(tapjoy.ShowAdWithLocation("level_end"));
            RunUntil(() => events.Contains("interstitial cached"));
            Assert.True(tapjoy.ShowAdWithLocation("level_end"));
            RunUntil(() => events.Contains("end of ad"));
            Assert.False(tapjoy.IsAdShowed);
            Assert.False(tapjoy.ShowAdWithLocation("level_end"));
            RunUntil(() => events.FindAll(e => e == "interstitial cached").Count == 2);
            Assert.True(tapjoy.ShowAdWithLocation("level_end"));
        }

        [Fact]
        public void WatchedVideoRewardsOneAndAsksTheBalance()
        {
            int? balance = null;
            Action<string, int> onBalance = (currency, points) => balance = points;
            // The balance handler goes onto a static event before Start. It is removed after the
            // reward so it cannot reach later tests.
            Tapjoy.OnGetCurrencyBalanceResponse += onBalance;
            Start();
            CacheVideo();
            // Caching one video raises exactly a request and then the cached event.
            Assert.Equal(new[] { "video request", "video cached" }, events);
            Assert.True(tapjoy.AreAllPlacementCached());

            tapjoy.ShowVideoForCoin("shop");
            RunUntil(() => events.Contains("reward 1"));
            Tapjoy.OnGetCurrencyBalanceResponse -= onBalance;
            Assert.True(balance > 0);
            Assert.DoesNotContain("video fail", events);
            // After the two caching events come touches off and the reward of 1 point. Touches on
            // arrives later.
            Assert.Equal(new[] { "touches off", "reward 1" }, events.GetRange(2, 2));
            RunUntil(() => events.Contains("touches on"));
        }

        [Fact]
        public void CachingAgainKeepsTheReadyVideo()
        {
            Start();
            CacheVideo();
            // Caching again while a video is ready sends no second request.
            tapjoy.CacheVideo("shop");
            Assert.True(tapjoy.IsVideoAvailable());
            Assert.Single(events.FindAll(e => e == "video request"));
        }

        [Fact]
        public void VideoClosedWithinASecondFails()
        {
            // A 0.2 s video ends within a second, so it raises video fail and pays no reward.
            Environment.SetEnvironmentVariable("TAPJOY_VIDEO_SECONDS", "0.2");
            Start();
            CacheVideo();
            tapjoy.ShowVideoForCoin("shop");
            RunUntil(() => events.Contains("video fail"));
            Assert.DoesNotContain("reward 1", events);
        }

        [Fact]
        public void VideoFailsAtTheEndOfTheFrameWhenNothingIsReadyOrNotConnected()
        {
            Start();
            // With nothing cached, the failure is held back until the end of the frame. By then a
            // video request has also been raised.
            tapjoy.ShowVideoForCoin("shop");
            Assert.DoesNotContain("video fail", events);
            Engine.RunFrame();
            Assert.Contains("video fail", events);
            Assert.Contains("video request", events);

            events.Clear();
            // After Initialize with an empty app key, showing raises nothing at once. After one
            // frame, video fail is the only event and no request is made.
            tapjoy.Initialize(null, new[] { "" });
            tapjoy.ShowVideoForCoin("shop");
            Assert.Empty(events);
            Engine.RunFrame();
            Assert.Equal(new[] { "video fail" }, events);
        }

        [Fact]
        public void ResumeWithoutTheVideosEndCancelsIt()
        {
            // A 2.6 s video is interrupted by a pause and resume. That raises video canceled, and
            // the reward still arrives later.
            Environment.SetEnvironmentVariable("TAPJOY_VIDEO_SECONDS", "2.6");
            Start();
            CacheVideo();
            tapjoy.ShowVideoForCoin("shop");
            Engine.SendApplicationPause(true);
            Engine.SendApplicationPause(false);
            RunUntil(() => events.Contains("video canceled"));
            RunUntil(() => events.Contains("reward 1"));
        }

        [Fact]
        public void SecondVideoPlacementIsTurnedOnRemotely()
        {
            Start();
            // With the second placement switched on after Start, one CacheVideo no longer fills
            // all placements. A second call fills the other one, so two requests are made in
            // total.
            PlatformPluginManager.OnConfigurationReceived(new Dictionary<string, string> { { "PM_TJ_2ND_VIDEO_PLACEMENT", "TRUE" } });
            CacheVideo();
            Assert.False(tapjoy.AreAllPlacementCached());
            tapjoy.CacheVideo("shop");
            RunUntil(tapjoy.AreAllPlacementCached);
            Assert.Equal(2, events.FindAll(e => e == "video request").Count);
        }

        [Fact]
        public void VideoAtAPlacement()
        {
            Start();
            // The named placement bonus_video is cached on its own, so the default placement still
            // reports no video.
            tapjoy.CacheVideo("shop", "bonus_video");
            RunUntil(() => tapjoy.IsVideoAvailable("bonus_video"));
            Assert.False(tapjoy.IsVideoAvailable());
            tapjoy.ShowVideoForCoin("shop", "bonus_video");
            RunUntil(() => events.Contains("reward 1"));
        }
    }
}
