/*
 * Holds one availability flag, false unless set.
 */
using System;
namespace Valtanix.TestPlugins.Social
{
    [Serializable]
    public class WhatsappConfig
    {
        public bool isAvailable;
    }
}
