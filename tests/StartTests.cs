/*
 * Checks startup order by starting a TestPluginsService directly with the shipped config. When
 * Initialized is raised, the plugin must already report IsInitialized and must have loaded its
 * config and push token. A banner shown after that reports success only on a later frame.
 */
using System.Collections.Generic;
using Valtanix.TestPlugins.TestConfig;
using Xunit;

namespace Tests
{
    public class StartTests : CoreTest
    {
        [Fact]
        public void StartInitializesEveryPluginThenRaisesInitializedAndBannerShows()
        {
            var testPlugins = new Valtanix.TestPlugins.TestPluginsService();
            // Each flag starts at the opposite of its expected value. If the Initialized handler
            // never ran, the assertions below fail.
            bool inReviewAtInitialized = true;
            string pushTokenAtInitialized = null;
            bool initializedAtInitialized = false;
            testPlugins.Initialized += () =>
            {
                initializedAtInitialized = ((Valtanix.Plugins.IPluginsService)testPlugins).IsInitialized;
                inReviewAtInitialized = testPlugins.Config.IsInReview();
                pushTokenAtInitialized = testPlugins.PushNotification.PushToken;
            };
            Core.Start(ConfigPath, testPlugins);
            Assert.False(inReviewAtInitialized);
            Assert.Equal("test-push-token", pushTokenAtInitialized);
            Assert.True(initializedAtInitialized);

            string shown = null;
            testPlugins.Ads.Banner.BannerShowSuccess += variant => shown = variant;
            testPlugins.Ads.Banner.Show("menu");
            Assert.Null(shown);
            RunUntil(() => shown != null);
            Assert.Equal("menu", shown);
            Assert.True(testPlugins.Ads.Banner.IsShown);
        }
    }
}
