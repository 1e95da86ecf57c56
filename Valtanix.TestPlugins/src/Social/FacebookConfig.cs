/*
 * Settings for Facebook test results. The three result fields default to Fail and the user fields
 * to fixed names; [Space] only adds gaps in the Unity inspector.
 */
using System;
using Valtanix.Plugins.Social;
using Valtanix.TestPlugins.TestConfig;
using UnityEngine;

namespace Valtanix.TestPlugins.Social
{
    [Serializable]
    public class FacebookConfig
    {
        public bool isAvailable;
        public bool isInitialized;
        public bool isLoggedIn;
        public FacebookLoginResult loginResultData;
        public string userId = "FacebookUserId";
        public string userName = "FacebookUser";

        [Space]
        public ActionResult loginResult = ActionResult.Fail;
        [Space]
        public ActionResult inviteResult = ActionResult.Fail;
        [Space]
        public ActionResult appRequestResult = ActionResult.Fail;
    }
}
