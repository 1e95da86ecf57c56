/*
 * Two flags for SMS settings, both false unless set.
 */
using System;

namespace Valtanix.TestPlugins.Social
{
    [Serializable]
    public class SmsConfig
    {
        public bool isAvailable;
        public bool showComposerResult;
    }
}
