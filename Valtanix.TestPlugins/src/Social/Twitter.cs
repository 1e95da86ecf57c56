/*
 * Simulates Twitter for tests. Tweets only log, while Follow and CheckTwitterFollow build a fresh
 * TestEvent per call, hand it to Utils.InvokeAfterRealtimeRandom and report through the per-call
 * callbacks first and the class events second. Outcomes come from config.social.twitter loaded in
 * Initialize; with no config both operations report failure and CanTweet returns false.
 */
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

        /// <summary>
        /// Null until Initialize finds a "testPlugins" tree; Follow and CheckTwitterFollow choose
        /// their path on it at call time.
        /// </summary>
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

        /// <summary>
        /// Reads config.social.twitter.canTweet; the Tweet overloads do not consult it.
        /// </summary>
        public bool CanTweet()
        {
            if (config != null)
            {
                return config.social.twitter.canTweet;
            }

            return false;
        }

        /// <summary>
        /// Every Tweet overload logs only the status; image paths, URLs and links are not used and
        /// no event is raised.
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
        /// The stored event is replaced on each call, and each delayed lambda keeps the event of its
        /// own call, so overlapping calls each fire with their own user and callbacks.
        /// </summary>
        public void Follow(string twitterUser, Action<string> followSuccess = null, Action<string> followFail = null)
        {
            if (config != null)
            {
                followEvent = new TestEvent
                {
                    SuccessAction = () =>
                    {
                        // Example: Follow("dev", cb) with followResult Success calls cb("dev") and
                        // then FollowSuccess("dev"); Fail does the same with followFail and
                        // FollowFail.
                        if (followSuccess != null) followSuccess(twitterUser);
                        if (FollowSuccess != null) FollowSuccess(twitterUser);

                    },
                    FailAction = () =>
                    {
                        if (followFail != null) followFail(twitterUser);
                        if (FollowFail != null) FollowFail(twitterUser);
                    }
                };

                var pendingEvent = followEvent;
                // followResult is read when the scheduled action runs, so the config value at that
                // moment decides the outcome.
                Utils.InvokeAfterRealtimeRandom(() => { pendingEvent.PerformAction(config.social.twitter.followResult); }, 0.2f, 0.5f);
            }
            else
            {
                // Without config the follow fails: the per-call fail callback and FollowFail.
                Utils.InvokeAfterRealtimeRandom(() =>
                {
                    if (followFail != null) followFail(twitterUser);
                    if (FollowFail != null) FollowFail(twitterUser);
                }, 0.2f, 0.5f);
            }
        }

        /// <summary>
        /// A followCheckResult of Fail takes the fail path; a user who is not followed still
        /// arrives through the success path, with false.
        /// </summary>
        public void CheckTwitterFollow(string twitterUser, Action<string, bool> followCheckSuccessCallback = null, Action<string> followCheckFailCallback = null)
        {
            if (config != null)
            {
                // Same pattern as Follow, but the outcome comes from followCheckResult and the
                // answer itself from isFollowed.
                followCheckEvent = new TestEvent
                {
                    SuccessAction = () =>
                    {
                        // isFollowed is read at the moment the success runs, and both receivers
                        // get the same value, e.g. ("dev", true) when the config says followed.
                        if (followCheckSuccessCallback != null) followCheckSuccessCallback(twitterUser, config.social.twitter.isFollowed);
                        if (FollowCheckSuccess != null) FollowCheckSuccess(twitterUser, config.social.twitter.isFollowed);

                    },
                    FailAction = () =>
                    {
                        if (followCheckFailCallback != null) followCheckFailCallback(twitterUser);
                        if (FollowCheckFail != null) FollowCheckFail(twitterUser);
                    }
                };

                var pendingEvent = followCheckEvent;
                Utils.InvokeAfterRealtimeRandom(() => { pendingEvent.PerformAction(config.social.twitter.followCheckResult); }, 0.2f, 0.5f);
            }
            else
            {
                // Without config the check fails: the per-call fail callback and FollowCheckFail.
                Utils.InvokeAfterRealtimeRandom(() =>
                {
                    if (followCheckFailCallback != null) followCheckFailCallback(twitterUser);
                    if (FollowCheckFail != null) FollowCheckFail(twitterUser);
                }, 0.2f, 0.5f);
            }
        }
    }
}
