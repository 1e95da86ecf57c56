/*
 * Reports WhatsApp availability from config.social.whatsapp, false without a loaded "testPlugins"
 * tree, and stands in for sending by logging the message.
 */
using Valtanix.Plugins.Social;
using Valtanix.TestPlugins.TestConfig;
using UnityEngine;

namespace Valtanix.TestPlugins.Social
{
    public class Whatsapp : IWhatsapp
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
                return config.social.whatsapp.isAvailable;
            }

            return false;
        }

        /// <summary>
        /// Nothing is sent and no event is raised, whatever IsAvailable returns.
        /// </summary>
        public void SendMessage(string message)
        {
            Log.Info("Send WhatsApp message: " + message);
        }
    }
}
