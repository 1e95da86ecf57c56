using System;
using Valtanix.Plugins.Social;
using Valtanix.TestPlugins.TestConfig;
using Valtanix.TestPlugins.Utilities;

namespace Valtanix.TestPlugins.Social
{
    public class Twitter : ITwitter
    {
        public event Action<string> FollowSuccess;
        public event Action<string> FollowFail;
        public event Action<string, bool > FollowCheckSuccess;
        public event Action<string> FollowCheckFail;

        private TestPluginsConfig config;

        private TestEvent followEvent;
        private TestEvent followCheckEvent;

        public void Initialize()
        {
            config = Core.Config.GetDeserializedPropertyTree<TestPluginsConfig>("testPlugins");
        }

        public void Deinitialize()
        {

        }

        public bool CanTweet()
        {
            if (config != null)
            {
                return config.social.twitter.canTweet;
            }

            return false;
        }

        /// <summary>
        /// Every tweet overload logs only the status; the image and link are ignored.
        /// </summary>
        public void Tweet(string status)
        {
            Log.Info("Tweet " + status);
        }

        public void Tweet(string status, string pathToImage)
        {
            Log.Info("Tweet " + status);
        }

        public void Tweet(string status, string pathToImage, string link)
        {
            Log.Info("Tweet " + status);
        }

        public void TweetWithImageUrl(string status, string urlToImage, string link)
        {
            Log.Info("Tweet " + status);
        }

        /// <summary>
        /// The stored event is replaced on each call, but each delayed lambda reads the field when
        /// it runs, so overlapping calls all fire the newest event with its user and callbacks.
        /// </summary>
        public void Follow(string twitterUser, Action<string> followSuccess = null, Action<string> followFail = null)
        {
            if (config != null)
            {
                followEvent = new TestEvent
                {
                    SuccessAction = () =>
                    {
                        if (followSuccess != null) followSuccess(twitterUser);
                        if (FollowSuccess != null) FollowSuccess(twitterUser);

                    },
                    FailAction = () =>
                    {
                        if (followFail != null) followFail(twitterUser);
                        if (FollowFail != null) FollowFail(twitterUser);
                    }
                };

                Utils.InvokeAfterRealtimeRandom(() => { followEvent.PerformAction(config.social.twitter.followResult); }, 0.2f, 0.5f);
            }
            else
            {
                // Without config only the per-call fail callback runs; the FollowFail event is not
                // raised.
                Utils.InvokeAfterRealtimeRandom(() =>
                {
                    if (followFail != null) followFail(twitterUser);
                }, 0.2f, 0.5f);
            }
        }

        public void CheckTwitterFollow(string twitterUser, Action<string, bool> followCheckSuccessCallback = null, Action<string> followCheckFailCallback = null)
        {
            if (config != null)
            {
                followCheckEvent = new TestEvent
                {
                    SuccessAction = () =>
                    {
                        // isFollowed is read when the result is delivered, so config changes made
                        // during the delay are seen.
                        if (followCheckSuccessCallback != null) followCheckSuccessCallback(twitterUser, config.social.twitter.isFollowed);
                        if (FollowCheckSuccess != null) FollowCheckSuccess(twitterUser, config.social.twitter.isFollowed);

                    },
                    FailAction = () =>
                    {
                        if (followCheckFailCallback != null) followCheckFailCallback(twitterUser);
                        if (FollowCheckFail != null) FollowCheckFail(twitterUser);
                    }
                };

                Utils.InvokeAfterRealtimeRandom(() => { followCheckEvent.PerformAction(config.social.twitter.followCheckResult); }, 0.2f, 0.5f);
            }
            else
            {
                // Without config only the FollowCheckFail event is raised; the per-call fail
                // callback is not.
                Utils.InvokeAfterRealtimeRandom(() =>
                {
                    if (FollowCheckFail != null) FollowCheckFail(twitterUser);
                }, 0.2f, 0.5f);
            }
        }
    }
}
