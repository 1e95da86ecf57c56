/*
 * Simulates the platform's Facebook integration for tests. Every answer comes from the
 * "testPlugins" configuration tree loaded in Initialize, with "not available" values when that
 * tree is missing. Login, invite and app-request outcomes are handed to
 * Utils.InvokeAfterRealtimeRandom and reported only through the public events, routed by TestEvent
 * objects that map the configured ActionResult to a success or fail action. Until Initialize has
 * loaded a config, those calls report failure. Logout acts at once, and share and like calls only
 * log.
 */
using System;
using System.Collections.Generic;
using Valtanix.Plugins.Social;
using Valtanix.TestPlugins.TestConfig;
using Valtanix.TestPlugins.Utilities;
using UnityEngine;

namespace Valtanix.TestPlugins.Social
{
    public class Facebook : IFacebook
    {
        public event Action Initialized;
        public event Action<FacebookLoginResult> LoginSuccess;
        public event Action LoginFail;
        public event Action LogoutSuccess;
        public event Action InviteSuccess;
        public event Action InviteFail;
        public event Action AppRequestSuccess;
        public event Action AppRequestFail;

        public event Action<string> FacebookUserNameDownloaded;

        /// <summary>
        /// Null until Initialize runs, and null again if a later Initialize finds no tree; every
        /// member checks it before reading config.social.facebook.
        /// </summary>
        private TestPluginsConfig config;

        private TestConfig.TestEvent loginEvent;
        private TestConfig.TestEvent inviteEvent;
        private TestConfig.TestEvent appRequestEvent;

        public bool IsInitialized
        {
            get { return config != null && config.social.facebook.isInitialized; }
        }

        public bool IsAvailable
        {
            get { return config != null && config.social.facebook.isAvailable; }
        }

        public void Initialize()
        {
            config = Core.Config.GetDeserializedPropertyTree<TestPluginsConfig>("testPlugins");

            var loginResult = new FacebookLoginResult();

            if (config != null)
            {
                // The reference is captured once here, so reassigning loginResultData after
                // Initialize does not change what LoginSuccess receives until Initialize runs
                // again.
                loginResult = config.social.facebook.loginResultData;
            }

            loginEvent = new TestConfig.TestEvent
            {
                SuccessAction = () => { if (LoginSuccess != null) LoginSuccess(loginResult); },
                FailAction = () => { if (LoginFail != null) LoginFail(); }
            };

            // Wrapped the same way, so handlers subscribed after Initialize are called too.
            inviteEvent = new TestConfig.TestEvent
            {
                SuccessAction = () => { if (InviteSuccess != null) InviteSuccess(); },
                FailAction = () => { if (InviteFail != null) InviteFail(); }
            };

            appRequestEvent = new TestConfig.TestEvent
            {
                SuccessAction = () => { if (AppRequestSuccess != null) AppRequestSuccess(); },
                FailAction = () => { if (AppRequestFail != null) AppRequestFail(); }
            };

            // Initialized is raised synchronously inside this call, and only when the config marks
            // the SDK initialized, so handlers must subscribe before Initialize to see it.
            if (config != null && config.social.facebook.isInitialized)
            {
                if (Initialized != null) Initialized();
            }
        }

        public void Deinitialize()
        {

        }

        /// <summary>
        /// Reflects the configured flag as Login and Logout last overwrote it; false when no config
        /// is loaded.
        /// </summary>
        public bool IsLoggedIn()
        {
            if (config != null)
            {
                return config.social.facebook.isLoggedIn;
            }

            return false;
        }

        public string GetUserId()
        {
            if (config != null)
            {
                return config.social.facebook.userId;
            }

            return string.Empty;
        }

        public void GetUserName()
        {
            if (config != null)
            {
                // The name is read when the scheduled action runs and is delivered only through
                // FacebookUserNameDownloaded; with no config nothing is scheduled and the event
                // never fires.
                Utils.InvokeAfterRealtimeRandom(() =>
                {
                    if (FacebookUserNameDownloaded != null)
                    {
                        FacebookUserNameDownloaded(config.social.facebook.userName);
                    }
                }, 0.1f, 0.2f);
            }
        }

        /// <summary>
        /// The logged-in flag follows the configured result before that result is raised.
        /// </summary>
        public void Login()
        {
            if (config != null)
            {
                // The config check is repeated inside because Initialize may reassign config
                // before this runs; a null config then reports failure through loginEvent.
                Utils.InvokeAfterRealtimeRandom(() =>
                {
                    if (config != null)
                    {
                        // Example: loginResult Success sets isLoggedIn true and raises
                        // LoginSuccess with the result captured in Initialize; Fail sets it false,
                        // so a failed login also ends an earlier logged-in state.
                        config.social.facebook.isLoggedIn = config.social.facebook.loginResult == ActionResult.Success;
                        loginEvent.PerformAction(config.social.facebook.loginResult);
                    }
                    else
                    {
                        loginEvent.PerformAction(ActionResult.Fail);
                    }
                }, 0.2f, 0.5f);
            }
            else
            {
                // Raises LoginFail directly, not through loginEvent, which only Initialize builds.
                Utils.InvokeAfterRealtimeRandom(() =>
                {
                    if (LoginFail != null) LoginFail();
                }, 0.2f, 0.5f);
            }
        }

        /// <summary>
        /// The outcome comes only from appRequestResult; message, recipients, data and
        /// completionHandler play no part, so callers learn the result only from AppRequestSuccess
        /// or AppRequestFail.
        /// </summary>
        public void AppRequest(string message, string[] to, string data, string title, string[] excludeIds, int maxRecipents, Action<string, object> completionHandler)
        {
            if (config != null)
            {
                Utils.InvokeAfterRealtimeRandom(() =>
                {
                    if (config != null)
                    {
                        appRequestEvent.PerformAction(config.social.facebook.appRequestResult);
                    }
                    else
                    {
                        appRequestEvent.PerformAction(ActionResult.Fail);
                    }

                }, 0.2f, 0.5f);
                }
                else
                {
                    Utils.InvokeAfterRealtimeRandom(() => 
                    {
                        if (AppRequestFail != null) AppRequestFail();
                    }, 0.2f, 0.5f);
                }
        }

        /// <summary>
        /// Unlike the other actions, logout completes synchronously and raises LogoutSuccess even
        /// when no config is loaded.
        /// </summary>
        public void Logout()
        {
            if (config != null)
            {
                config.social.facebook.isLoggedIn = false;
            }

            Log.Info("Facebook logout");

            if (LogoutSuccess != null) LogoutSuccess();
        }

        public void Invite(string subject, string inviteMessage, string inviteLink)
        {
            // Forwards a null recipient list; the four-argument overload never reads the list, so
            // both give the same outcome.
            this.Invite(subject, inviteMessage, inviteLink, null);
        }

        public void Invite(string subject, string inviteMessage, string inviteLink, List<string> toFacebookUsers)
        {
            // Same shape as Login: inviteResult decides the outcome, and without config InviteFail
            // is raised directly.
            if (config != null)
            {
                Utils.InvokeAfterRealtimeRandom(() =>
                {
                    if (config != null)
                    {
                        inviteEvent.PerformAction(config.social.facebook.inviteResult);
                    }
                    else
                    {
                        inviteEvent.PerformAction(ActionResult.Fail);
                    }
                }, 0.2f, 0.5f);
            }
            else
            {
                Utils.InvokeAfterRealtimeRandom(() =>
                {
                    if (InviteFail != null) InviteFail();
                }, 0.2f, 0.5f);
            }
        }

        /// <summary>
        /// Every graph request answers completionHandler with (null, null) whatever the path,
        /// method or parameters; a null handler means nothing happens.
        /// </summary>
        public void GraphRequest(string path, HttpMethod httpMethod, Dictionary<string, object> parameters, Action<string, object> completionHandler)
        {
            Utils.InvokeAfterRealtimeRandom(() =>
            {
                if (completionHandler != null) completionHandler(null, null);
            }, 0.2f, 0.5f);
        }

        public void GraphRequest(string path, HttpMethod httpMethod, Action<string, object> completionHandler)
        {
            this.GraphRequest(path, httpMethod, null, completionHandler);
        }

        public void GraphRequest(string path, Action<string, object> completionHandler)
        {
            Utils.InvokeAfterRealtimeRandom(() =>
            {
                if (completionHandler != null) completionHandler(null, null);
            }, 0.2f, 0.5f);
        }

        /// <summary>
        /// Sharing and liking only log; they raise no event.
        /// </summary>
        public void Share(string subject, string link, string pictureUrl, string shareMessage)
        {
            Log.Info("Facebook share");
        }

        public void ShareWithTexture(string subject, string link, Texture2D picture, string shareMessage)
        {
            Log.Info("Facebook share with texture");
        }

        public void Like()
        {
            Log.Info("Facebook like");
        }
    }
}
