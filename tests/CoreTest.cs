/*
 * Base class for the test classes here. Constructing it subscribes to Unity's log callback, and
 * every logged message is collected in Logs. StartCore then starts Core with the shipped JSON
 * config, or with a temporary copy whose testPlugins section the test has edited. StartCore always
 * registers a new TestPluginsService first and exposes it as Plugins. Dispose unsubscribes and
 * stops Core if Core.Config is set. Parallel test runs are switched off for the assembly, since
 * Core and the log event are reached statically.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Valtanix;
using Valtanix.Plugins;
using Valtanix.TestPlugins;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Starts Core as the game does, with the shipped config (changed where a test asks), and stops
    /// it afterwards; collects what is written to the log.
    /// </summary>
    public abstract class CoreTest : IDisposable
    {
        /// <summary>
        /// The shipped config lies next to the test binaries, under the default node file name with
        /// ".json" added.
        /// </summary>
        protected static readonly string ConfigPath = Path.Combine(AppContext.BaseDirectory, TestPluginsConfig.DefaultNodeFileName + ".json");
        protected readonly List<string> Logs = new List<string>();
        protected IPluginsService Plugins;

        protected CoreTest()
        {
            Application.logMessageReceived += OnLog;
        }

        protected void StartCore(Action<JObject> changeTestPlugins = null, params CoreService[] services)
        {
            // Without an edit the shipped file is used as it is. With an edit, the whole document
            // is parsed and only its testPlugins object goes to the callback. The result is
            // written to a new temp file, so the shipped file never changes between tests.
            var path = ConfigPath;
            if (changeTestPlugins != null)
            {
                var document = JObject.Parse(File.ReadAllText(ConfigPath));
                changeTestPlugins((JObject)document["testPlugins"]);
                path = Path.GetTempFileName();
                File.WriteAllText(path, document.ToString());
            }
            var testPlugins = new TestPluginsService();
            Plugins = testPlugins;
            var all = new List<CoreService> { testPlugins };
            all.AddRange(services);
            // Extra services come after the TestPluginsService, in the order the caller passed
            // them.
            Core.Start(path, all.ToArray());
        }

        protected static void RunUntil(Func<bool> condition, float seconds = 3f)
        {
            // Engine.RunUntil returns false if the condition is still unmet after the given
            // seconds, which fails the test with "timed out".
            Assert.True(Engine.RunUntil(condition, seconds), "timed out");
        }

        public virtual void Dispose()
        {
            Application.logMessageReceived -= OnLog;
            if (Core.Config != null)
            {
                Core.Stop();
            }
        }

        private void OnLog(string condition, string stackTrace, LogType type)
        {
            Logs.Add(condition);
        }
    }
}
