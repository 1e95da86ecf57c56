// The start: does the Unity player's part, running the engine loop, and the game's part, starting
// Core with the shipped config and the services, showing a banner, then setting up the Tapjoy ad
// provider and playing a rewarded video.
using System;
using System.IO;
using UnityEngine;
using Valtanix;
using Valtanix.Plugins;
using Valtanix.TestPlugins;

public static class Program
{
    public static int Main()
    {
        var configPath = Path.Combine(AppContext.BaseDirectory, TestPluginsConfig.DefaultNodeFileName + ".json");
        var testPlugins = new TestPluginsService();
        IPluginsService plugins = testPlugins;
        string outcome = null;
        plugins.Initialized += () => Console.WriteLine("Plugins initialized");

        Core.Start(configPath, testPlugins, new DynamicAudioListenerService());

        plugins.Ads.Banner.BannerShowSuccess += variant => outcome = "Banner '" + variant + "' shown";
        plugins.Ads.Banner.BannerShowFail += variant => outcome = "Banner '" + variant + "' failed to show";
        plugins.Ads.Banner.Show("main_menu");
        Engine.RunUntil(() => outcome != null, 5f);
        Console.WriteLine(outcome ?? "No banner outcome");

        var reward = PlayRewardedVideo();
        Console.WriteLine(reward == null ? "No video reward" : "Video reward: " + reward);

        Core.Stop();
        return outcome == null || reward == null ? 1 : 0;
    }

    private static int? PlayRewardedVideo()
    {
        var tapjoy = new GameObject("Ads").AddComponent<TapjoyProvider>();
        tapjoy.SetConsent(true);
        ConsentManager.Instance.SetConsent(ConsentType.advertisements, true);
        tapjoy.Initialize(null, new[] { "example-app-key" });

        int? reward = null;
        tapjoy.VideoWatchedWithSuccessEvent += points => reward = points;
        tapjoy.CacheVideo("shop");
        Engine.RunUntil(tapjoy.IsVideoAvailable, 5f);
        Console.WriteLine("Video available: " + tapjoy.IsVideoAvailable());
        tapjoy.ShowVideoForCoin("shop");
        Engine.RunUntil(() => reward != null, 5f);
        return reward;
    }
}
