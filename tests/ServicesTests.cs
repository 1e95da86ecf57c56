/*
 * Tests the TestPluginsService facades one behaviour at a time. Most tests start Core through
 * StartCore, sometimes editing the testPlugins section first, then call a facade. They check its
 * return values, the events it raises or the exact text it logs. Two tests start Core by hand: one
 * with an empty config, one with an extra DynamicAudioListenerService that lives in Core's scene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Valtanix;
using Valtanix.Plugins;
using Valtanix.Plugins.GameServices;
using Valtanix.Plugins.Sys;
using Valtanix.Plugins.Tracking;
using Valtanix.Serialization.Json;
using Valtanix.TestPlugins.Configuration;
using Xunit;

namespace Tests
{
    public class ServicesTests : CoreTest
    {
        [Fact]
        public void StopCancelsDelayedResultsStillPending()
        {
            StartCore();
            bool shown = false;
            Plugins.Ads.Banner.BannerShowSuccess += v => shown = true;
            // The banner success is raised only on a later frame, so Core.Stop below finds it
            // still pending.
            Plugins.Ads.Banner.Show("menu");
            Core.Stop();
            Assert.Contains(Logs, l => l.StartsWith("CANCELING"));
            Assert.False(((IPluginsService)Plugins).IsInitialized);

            // A fresh Core runs for 0.6 s to show that the cancelled result never reaches the
            // handler, even after frames have advanced.
            StartCore();
            Engine.RunFor(0.6f);
            Assert.False(shown);
        }

        [Fact]
        public void SetGameStateIsLogged()
        {
            StartCore();
            Plugins.SetGameState(GameState.Paused);
            Assert.Contains("Set game state to Paused", Logs);
        }

        [Fact]
        public void RemoteConfigServesConfiguredParameters()
        {
            // The edit forces isInReview to true. The expected "Hello" for welcomeMessage comes
            // unchanged from the shipped file.
            StartCore(c => c["config"]["isInReview"] = true);
            Assert.True(Plugins.Config.IsInReview());
            Assert.True(Plugins.Config.IsConfigDownloaded);
            Assert.Equal("Hello", Plugins.Config.GetParameter("welcomeMessage"));
            // A key missing from the config returns the default the caller passed.
            Assert.Equal("none", Plugins.Config.GetParameter("unknown", "none"));

            // ParametersDictionary serializes to a flat JSON object of key and value. The expected
            // string shows that the entry with an empty key and the null entry are both left out,
            // so only maxLives remains.
            var parameters = new ParametersDictionary();
            parameters.parameterList.Add(new ConfigParameter { key = "maxLives", value = "5" });
            parameters.parameterList.Add(new ConfigParameter { key = "", value = "skipped" });
            parameters.parameterList.Add(null);
            Assert.Equal("{\"maxLives\":\"5\"}", Json.SerializeToString(parameters));
        }

        [Fact]
        public void RemoteConfigWithoutItsSectionGivesDefaults()
        {
            // With the whole config section removed, startup must still succeed. IsInReview is
            // false, and lookups fall back to the caller's default.
            StartCore(c => c.Remove("config"));
            Assert.False(Plugins.Config.IsInReview());
            Assert.Equal("fallback", Plugins.Config.GetParameter("welcomeMessage", "fallback"));
        }

        [Fact]
        public void PrivacyPushAndLocalNotificationsComeFromConfig()
        {
            StartCore();
            // The shipped config grants the Advertisements consent only. Analytics and Multiplayer
            // stay false.
            Assert.True(Plugins.Privacy.ConsentsReady);
            Assert.True(Plugins.Privacy.HasConsent(Valtanix.Plugins.Privacy.ConsentType.Advertisements));
            Assert.False(Plugins.Privacy.HasConsent(Valtanix.Plugins.Privacy.ConsentType.Analytics));
            Assert.False(Plugins.Privacy.HasConsent(Valtanix.Plugins.Privacy.ConsentType.Multiplayer));

            // The shipped config holds exactly one push notification and a fixed token.
            Assert.Single(Plugins.PushNotification.Notifications);
            Assert.Equal("test-push-token", Plugins.PushNotification.PushToken);

            var local = Plugins.LocalNotification;
            local.RequestNotificationsPermission();
            // Local notifications are only logged. The check reads the parameter count at the end
            // of the scheduling line: one entry gives "with 1 parameters".
            local.ScheduleNotification("Come back", new DateTime(2027, 1, 2), new Dictionary<string, string> { { "a", "b" } });
            local.ClearNotifications();
            Assert.Contains("Requesting permission for local notifications", Logs);
            Assert.Contains(Logs, l => l.StartsWith("Schedule local notification 'Come back'") && l.EndsWith("with 1 parameters"));
            Assert.Contains("Clear local notifications", Logs);
        }

        [Fact]
        public void SystemReportsDeviceAndBackFromBackgroundOnResumeOnly()
        {
            // Only deviceLocalization is overridden. The language and device type expected below
            // come from the shipped config.
            StartCore(c => c["system"]["deviceLocalization"] = "DE");
            var system = Plugins.System;
            int backs = 0;
            system.BackFromBackground += () => backs++;
            Assert.Equal("DE", system.GetDeviceLocalization());
            Assert.Equal("en", system.GetDeviceLanguage());
            Assert.Equal("iPhone8,2", system.GetDeviceTypeString());
            // Vibrate without an argument logs the level Short.
            system.Vibrate();
            Assert.Contains("Test Plugins Vibrate with level 'Short'", Logs);
            Assert.False(system.IsOnDemandVibrationEnabled());

            // Pausing raises nothing. BackFromBackground fires on the resume, once for this pause
            // and resume pair.
            Engine.SendApplicationPause(true);
            Assert.Equal(0, backs);
            Engine.SendApplicationPause(false);
            Assert.Equal(1, backs);
        }

        [Fact]
        public void TrackingWritesEveryEventWithItsValues()
        {
            StartCore();
            var tracking = Plugins.Tracking;
            // Each tracking call only writes a log line. The assertions match whole lines or
            // fragments of them, so the log format must stay exactly as written here.
            tracking.LogEvent("start");
            tracking.LogGAEvent(new[] { "level", "start" }, 5);
            tracking.LogGABusinessEvent("USD", 99, "coins", "coins_small", "shop", "receipt");
            tracking.LogGAProgressionEvent(GameAnalyticsProgressionStatus.Complete, "w1", "l2", "s3", 40);
            tracking.LogGAResourcessEvent(GameAnalyticsResourceFlowType.Sink, "gold", 3, "boost", "b1");
            tracking.UpdateExponeaParameter("level", 7);
            tracking.LogExponeaEvent("purchase", new Dictionary<string, object> { { "score", 10 } });
            // The base cost for coins comes back from config as the string "0.99".
            Assert.Equal("0.99", tracking.GetExponeaInappBaseCost("coins"));

            Assert.Contains("Log Event start", Logs);
            Assert.Contains("Log Game Analytics Event 'level:start' With value '5'", Logs);
            Assert.Contains(Logs, l => l.Contains("currency: USD, ammount: 99, itemType: coins, itemId: coins_small, cartType: shop"));
            Assert.Contains(Logs, l => l.Contains("status: Complete, progression1: w1, progression2: l2, progression3: s3, score: 40"));
            Assert.Contains(Logs, l => l.Contains("flowType: Sink, currency: gold, ammount: 3"));
            Assert.Contains("Plugins Tracking Update Exponea parameter 'level' with value '7'", Logs);
            // The Exponea parameters are rendered as key:value with no space, hence "score:10".
            Assert.Contains(Logs, l => l.StartsWith("Plugins Tracking Log Exponea Event 'purchase' with parameters:") && l.Contains("score:10"));
        }

        [Fact]
        public void GameServicesLogInAfterStartAndReportAchievements()
        {
            // Login starts by itself after Core starts and completes on a later frame. So
            // IsLoggedIn is still false here, and the test waits for LoginSuccess.
            StartCore();
            var gameServices = Plugins.GameServices;
            bool loggedIn = false, loggedOut = false;
            gameServices.LoginSuccess += () => loggedIn = true;
            gameServices.LoggedOut += () => loggedOut = true;
            Assert.False(gameServices.IsLoggedIn());
            RunUntil(() => loggedIn);
            Assert.True(gameServices.IsLoggedIn());
            Assert.Equal("Player1", gameServices.GetPlayerName());
            Assert.Equal("Player1UniqueIdentifier", gameServices.GetPlayerUniqueId());

            // first_win is configured as completed and ten_wins as not. An id that is not
            // configured returns false rather than failing.
            Assert.True(gameServices.IsAchivementCompleted("first_win"));
            Assert.False(gameServices.IsAchivementCompleted("ten_wins"));
            Assert.False(gameServices.IsAchivementCompleted("unknown"));
            gameServices.ShowLeaderboards(TimeScope.Week);
            Assert.Contains("Showing leaderboards of timescope Week", Logs);

            // LogOut raises LoggedOut before returning, since the check follows with no waiting.
            gameServices.LogOut();
            Assert.True(loggedOut);
            Assert.False(gameServices.IsLoggedIn());
        }

        [Fact]
        public void GameServicesLoginFailsByConfig()
        {
            // With loginResult set to Fail, an explicit LogIn raises LoginFail before it returns
            // and leaves the player logged out.
            StartCore(c => c["gameServices"]["loginResult"] = "Fail");
            bool failed = false;
            Plugins.GameServices.LoginFail += () => failed = true;
            Plugins.GameServices.LogIn();
            Assert.True(failed);
            Assert.False(Plugins.GameServices.IsLoggedIn());
        }

        [Fact]
        public void PluginsStartAndStopWithoutTheirConfigSection()
        {
            // The config file holds only an empty object, so every plugin section is missing.
            // Starting must still initialize the plugins with built-in values, such as the player
            // name Player1. Stopping must clear IsInitialized.
            var path = System.IO.Path.GetTempFileName();
            System.IO.File.WriteAllText(path, "{}");
            var testPlugins = new Valtanix.TestPlugins.TestPluginsService();
            Core.Start(path, testPlugins);
            Assert.True(((IPluginsService)testPlugins).IsInitialized);
            Assert.Equal("Player1", testPlugins.GameServices.GetPlayerName());
            Core.Stop();
            Assert.False(((IPluginsService)testPlugins).IsInitialized);
        }

        [Fact]
        public void AudioListenerSitsAtTheSceneOriginFollowsItsTargetAndGoesAtStop()
        {
            // The listener service is passed as an extra service, so it starts after the
            // TestPluginsService.
            var listener = new DynamicAudioListenerService();
            StartCore(null, listener);
            // Starting creates a GameObject named DynamicAudioListener with an AudioListener. It
            // lies in Core's scene at the origin.
            var listenerObject = GameObject.Find("DynamicAudioListener");
            Assert.NotNull(listenerObject.GetComponent<AudioListener>());
            Assert.True(listenerObject.scene == Core.Scene);
            Assert.Equal(Vector3.zero, listenerObject.transform.position);

            var target = new GameObject("Player");
            target.transform.position = new Vector3(1f, 2f, 3f);
            // BindToObject parents the listener to the target, so its world position becomes the
            // target's (1, 2, 3).
            listener.BindToObject(target);
            Assert.Same(target.transform, listenerObject.transform.parent);
            Assert.Equal(new Vector3(1f, 2f, 3f), listenerObject.transform.position);

            // Reset unparents the listener and puts it back at the origin.
            listener.Reset();
            Assert.Null(listenerObject.transform.parent);
            Assert.Equal(Vector3.zero, listenerObject.transform.position);
            UnityEngine.Object.Destroy(target);

            // Core.Stop destroys the listener object, so it can no longer be found by name.
            Core.Stop();
            Assert.Null(GameObject.Find("DynamicAudioListener"));
        }
    }
}
