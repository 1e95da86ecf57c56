/*
 * Answers SMS availability and composer requests from config.social.sms, returning false for both
 * when no "testPlugins" config was loaded; nothing is shown or sent.
 */
using Valtanix.Plugins.Social;
using Valtanix.TestPlugins.TestConfig;

namespace Valtanix.TestPlugins.Social
{
    public class Sms : ISms
    {
        private TestPluginsConfig config;

        public void Initialize()
        {
            config = Core.Config.GetDeserializedPropertyTree<TestPluginsConfig>("testPlugins");
        }

        public void Deinitialize()
        {

        }

        public bool IsAvailable()
        {
            if (config != null)
            {
                return config.social.sms.isAvailable;
            }

            return false;
        }

        public bool ShowComposer(string body)
        {
            return ShowComposer(null, body);
        }

        /// <summary>
        /// Returns the configured showComposerResult regardless of recipients or body; the
        /// one-argument overload passes null recipients.
        /// </summary>
        public bool ShowComposer(string[] recipients, string body)
        {
            if (config != null)
            {
                return config.social.sms.showComposerResult;
            }

            return false;
        }
    }
}
