/*
 * An empty serializable settings type with no fields.
 */
using System;

namespace Valtanix.TestPlugins.Social
{
    [Serializable]
    public class MailConfig
    {
    }
}
