/*
 * Simulates an app rating prompt: OpenRatePage raises RatingPageOpened at once, then hands a
 * result to Utils.InvokeAfterRealtimeRandom, which answers the caller's callback and then
 * RatingSuccess or RatingFail. The result comes from config.social.rating.ratingResult, and with
 * no config every rating counts as a success.
 */
using System;
using Valtanix.Plugins.Social;
using Valtanix.TestPlugins.TestConfig;
using Valtanix.TestPlugins.Utilities;

namespace Valtanix.TestPlugins.Social
{
    public class Rating : IRating
    {
        public event Action RatingPageOpened;
        public event Action RatingSuccess;
        public event Action RatingFail;

        private TestPluginsConfig config;

        private Action<bool> ratingCallback;

        private TestEvent showEvent;

        public void Initialize()
        {
            config = Core.Config.GetDeserializedPropertyTree<TestPluginsConfig>("testPlugins");
        }

        public void Deinitialize()
        {

        }

        /// <summary>
        /// Without config this reports false, even though OpenRatePage still succeeds then.
        /// </summary>
        public bool IsAvailable()
        {
            if (config != null)
            {
                return config.social.rating.isAvailable;
            }

            return false;
        }

        public void OpenRatePage(Action<bool> callback = null)
        {
            // A later call replaces the stored callback; each pending result keeps the callback
            // of its own call, so overlapping requests are each answered.
            ratingCallback = callback;

            if (RatingPageOpened != null) RatingPageOpened();

            ProcessRate();
        }

        private void ProcessRate()
        {
            var callback = ratingCallback;
            if (config != null)
            {
                showEvent = new TestEvent
                {
                    SuccessAction = () =>
                    {
                        // The per-call callback runs before the class event, in both outcomes and
                        // in the no-config branch.
                        if (callback != null) callback(true);
                        if (RatingSuccess != null) RatingSuccess();

                    },
                    FailAction = () =>
                    {
                        if (callback != null) callback(false);
                        if (RatingFail != null) RatingFail();
                    }
                };

                var pendingEvent = showEvent;
                // ratingResult is read when the scheduled action runs, not now, so changing the
                // config in between changes the outcome.
                Utils.InvokeAfterRealtimeRandom(() => { pendingEvent.PerformAction(config.social.rating.ratingResult); }, 0.2f, 0.5f);
            }
            else
            {
                // No config means success, scheduled with bounds 0.3 to 0.5 rather than the
                // configured path's 0.2 to 0.5.
                Utils.InvokeAfterRealtimeRandom(() =>
                {
                    if (callback != null) callback(true);
                    if (RatingSuccess != null) RatingSuccess();
                }, 0.3f, 0.5f);
            }
        }
    }
}
