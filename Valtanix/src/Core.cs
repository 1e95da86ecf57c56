using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;
using Valtanix;
using Valtanix.Config;
using Valtanix.Unity;

/// <summary>
/// The game core's entry point: its config, its MonoBehaviour host and the services it runs.
/// </summary>
public static class Core
{
    private static readonly List<CoreService> services = new List<CoreService>();

    public static CoreConfig Config { get; private set; }

    public static IMonoBehaviourHostService MonoBehaviourHost { get; private set; }

    public static Scene Scene
    {
        get { return SceneManager.GetActiveScene(); }
    }

    /// <summary>
    /// Loads the config document, starts the MonoBehaviour host, then initializes the given
    /// services in order.
    /// </summary>
    public static void Start(string configPath, params CoreService[] coreServices)
    {
        Config = new CoreConfig(File.ReadAllText(configPath));
        var host = new MonoBehaviourHostService();
        MonoBehaviourHost = host;
        services.Add(host);
        host.InitializeService();

        foreach (var service in coreServices)
        {
            services.Add(service);
            service.InitializeService();
        }
    }

    /// <summary>
    /// Deinitializes the services in reverse order, the MonoBehaviour host last.
    /// </summary>
    public static void Stop()
    {
        for (int i = services.Count - 1; i >= 0; i--)
        {
            services[i].DeinitializeService();
        }
        services.Clear();
        MonoBehaviourHost = null;
        Config = null;
    }
}
