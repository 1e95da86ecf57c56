using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Valtanix.TestPlugins.Adverts;
using Valtanix.UI;
using Xunit;

namespace Tests
{
    public class AdvertsTests : CoreTest
    {
        [Fact]
        public void BannerShowsByConfiguredResultAndHides()
        {
            // The configured result makes the test banner fail, so the fail event should carry the
            // requested variant and nothing should count as shown.
            StartCore(c => c["ads"]["banner"]["showBannerResult"] = "Fail");
            var banner = Plugins.Ads.Banner;
            string failed = null;
            bool hidden = false;
            banner.BannerShowFail += variant => failed = variant;
            banner.BannerHide += () => hidden = true;

            banner.Show("top");
            // The outcome comes on a later frame, so frames run until the event has fired rather
            // than checking at once.
            RunUntil(() => failed != null);
            Assert.Equal("top", failed);
            Assert.False(banner.IsShown);
            Assert.Null(banner.ShownVariant);

            banner.Hide();
            Assert.True(hidden);
        }

        [Fact]
        public void InterstitialWillShowAtOnceThenHidesWithLastShown()
        {
            StartCore();
            var interstitial = Plugins.Ads.Interstitial;
            string willShow = null, hidden = null;
            interstitial.InterstitialWillShow += v => willShow = v;
            interstitial.InterstitialHide += v => hidden = v;

            interstitial.ShowCached("level_end");
            // WillShow is expected at once, before any frame runs; only the hide arrives later.
            Assert.Equal("level_end", willShow);
            Assert.True(interstitial.IsShown);
            RunUntil(() => hidden != null);
            Assert.False(interstitial.IsShown);
            Assert.Equal("TestInterstitial", interstitial.LastShown.ProviderId);
            Assert.Equal("level_end", interstitial.LastShown.Variant);

            // Reset so the next assertion proves that Hide itself raises the hide event with the
            // last variant.
            hidden = null;
            interstitial.Hide();
            Assert.Equal("level_end", hidden);
            interstitial.Cache("next");
            interstitial.ShowMoreGames();
            Assert.True(interstitial.IsMoreGamesAvailable());
            Assert.Contains("Cache interstitial next", Logs);
            Assert.Contains("Show More Games", Logs);
        }

        [Fact]
        public void InterstitialFailureMarksLastShownWithoutProvider()
        {
            StartCore(c => c["ads"]["interstitial"]["showInterstitialResult"] = "Fail");
            var interstitial = Plugins.Ads.Interstitial;
            string failed = null;
            interstitial.InterstitialShowFail += v => failed = v;

            interstitial.Show("pause");
            RunUntil(() => failed != null);
            // A failed show still records LastShown, but with no provider id.
            Assert.Null(interstitial.LastShown.ProviderId);
            Assert.False(interstitial.IsShown);
        }

        [Theory]
        [InlineData("Success", "success")]
        [InlineData("Fail", "fail")]
        [InlineData("Cancel", "cancel")]
        public void VideoEndsByConfiguredResult(string result, string expected)
        {
            StartCore(c => c["ads"]["video"]["showVideoResult"] = result);
            var video = Plugins.Ads.Video;
            string started = null, outcome = null;
            video.ShowingStart += v => started = v;
            video.ShowingSuccess += v => outcome = "success";
            video.ShowingFail += v => outcome = "fail";
            video.ShowingCancel += v => outcome = "cancel";

            Assert.True(video.IsAvailable("coins"));
            video.Show("coins");
            Assert.Equal("coins", started);
            Assert.True(video.IsShowing);
            RunUntil(() => outcome != null);
            Assert.Equal(expected, outcome);
            Assert.False(video.IsShowing);
            // Only a successful video records the provider; fail and cancel leave the provider id
            // null.
            Assert.Equal(expected == "success" ? "TestVideo" : null, video.LastShown.ProviderId);
        }

        [Fact]
        public void InteractiveIconsTrackShownVariants()
        {
            // Availability is configured off, yet Show and Hide are still expected to track shown
            // variants.
            StartCore(c => c["ads"]["interactiveIcons"]["isAvailable"] = false);
            var icons = Plugins.Ads.InteractiveIcons;
            string shown = null, hidden = null;
            icons.IconsShown += v => shown = v;
            icons.IconsHidden += v => hidden = v;

            Assert.False(icons.IsAvailable());
            icons.Show("a");
            icons.Show("a");
            // After two Shows of "a", one Hide still leaves the icons shown; only the second Hide
            // clears IsShown.
            icons.Hide("a");
            Assert.Equal("a", shown);
            Assert.Equal("a", hidden);
            Assert.True(icons.IsShown);
            icons.Hide("a");
            Assert.False(icons.IsShown);
        }

        [Fact]
        public void CoreUIInteractiveIconRelaysItsWindow()
        {
            StartCore();
            var windowObject = new GameObject("Window");
            var window = windowObject.AddComponent<Window>();
            var iconObject = new GameObject("Icon");
            // The icon has to sit under a window, and parenting it here gives it one.
            iconObject.transform.SetParent(windowObject.transform);
            Plugins.Ads.InteractiveIcons.InitializeCoreUIInteractiveIcon(iconObject);
            var icon = iconObject.GetComponent<CoreUIInteractiveIcon>();
            var seen = "";
            icon.Shown += () => seen += "shown ";
            icon.Hidden += () => seen += "hidden ";
            icon.Clicked += () => seen += "clicked";

            window.Show();
            window.Hide();
            icon.OnPointerClick(new PointerEventData());
            Assert.Equal("shown hidden clicked", seen);

            // Once the icon is destroyed, showing the window must raise no further icon events.
            Object.Destroy(iconObject);
            window.Show();
            Assert.Equal("shown hidden clicked", seen);
            Object.Destroy(windowObject);
        }

        [Fact]
        public void CoreUIInteractiveIconOutsideAWindowLogsItsError()
        {
            StartCore();
            var iconObject = new GameObject("Icon");
            Plugins.Ads.InteractiveIcons.InitializeCoreUIInteractiveIcon(iconObject);
            Assert.Contains("Core UI Interactive Icon has to be placed in a window to work", Logs);
            Object.Destroy(iconObject);
        }
    }
}
