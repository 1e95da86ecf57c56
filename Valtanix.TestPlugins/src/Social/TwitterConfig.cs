/*
 * Twitter settings: both flags start false, and both result fields default to Fail.
 */
using System;
using Valtanix.TestPlugins.TestConfig;

namespace Valtanix.TestPlugins.Social
{
    [Serializable]
    public class TwitterConfig
    {
        public bool canTweet;
        public bool isFollowed;
        public ActionResult followResult = ActionResult.Fail;
        public ActionResult followCheckResult = ActionResult.Fail;
    }
}
