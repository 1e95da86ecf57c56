// The start: does the Unity player's part, running the engine loop, and the game's part, starting
// Core with the shipped config and the services, then showing a banner.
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

        Core.Stop();
        return outcome == null ? 1 : 0;
    }
}
