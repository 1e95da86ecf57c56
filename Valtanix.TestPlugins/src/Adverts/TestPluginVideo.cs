/*
 * Reports rewarded-video outcomes without playing anything. Show marks the video as playing and
 * raises ShowingStart. It then defers one of three outcomes chosen by the video result in the
 * "testPlugins" settings: success, fail or cancel. Each outcome clears the playing state, records
 * a LastShown and raises its matching event. Without settings the deferred outcome is always
 * success. Caching only logs, and availability comes from one settings flag.
 */
using System;
using Valtanix.Plugins.Adverts;
using Valtanix.TestPlugins.Utilities;
using Valtanix.TestPlugins.TestConfig;

namespace Valtanix.TestPlugins.Adverts
{
    public class Video : IVideo
    {
        #region Fields

        public event Action<string> ShowingStart;
        public event Action<string> ShowingSuccess;
        public event Action<string> ShowingFail;
        public event Action<String> ShowingCancel;
        /// <summary>
        /// Add and remove do nothing, so handlers are discarded and the event is never raised.
        /// </summary>
        public event Action<String, Boolean> AvailabilityChange
        {
            add { }
            remove { }
        }

        private TestPluginsConfig config;

        private TestEvent showEvent;

        #endregion

        public Video()
        {
        }

        #region Properties

        public IAdInfo LastShown { get; private set; }
        public String ShownVariant { get; private set; }
        public Boolean IsShowing { get; private set; }

        #endregion

        #region Methods

        public void Initialize()
        {
            config = Core.Config.GetDeserializedPropertyTree<TestPluginsConfig>("testPlugins");
        }

        public void Deinitialize()
        {
        }
        /// <summary>
        /// The parameterless Show uses String.Empty as the variant.
        /// </summary>
        public void Show()
        {
            Show(String.Empty);
        }

        public void Show(String variant)
        {
            // ShownVariant and IsShowing are set before ShowingStart, so handlers already see the
            // video as playing.
            ShownVariant = variant;
            IsShowing = true;

            if ( ShowingStart != null )
            {
                ShowingStart(variant);
            }

            if (config != null)
            {
                // Only success records the "TestVideo" provider; fail and cancel record a null
                // provider.
                showEvent = new TestEvent
                {
                    SuccessAction = () =>
                    {
                        ShownVariant = null;
                        IsShowing = false;
                        LastShown = new AdInfo { ProviderId = "TestVideo", Variant = variant, WasClicked = false };
                        if (ShowingSuccess != null)
                        {
                            ShowingSuccess(variant);
                        }
                    },
                    FailAction = () =>
                    {
                        ShownVariant = null;
                        IsShowing = false;
                        LastShown = new AdInfo { ProviderId = null, Variant = variant, WasClicked = false };
                        if (ShowingFail != null)
                        {
                            ShowingFail(variant);
                        }
                    },
                    CancelAction = () =>
                    {
                        ShownVariant = null;
                        IsShowing = false;
                        LastShown = new AdInfo { ProviderId = null, Variant = variant, WasClicked = false };

                        if (ShowingCancel != null)
                        {
                            ShowingCancel(variant);
                        }
                    }
                };
                var pendingEvent = showEvent;
                // showVideoResult is read when the callback fires, so a change made after Show
                // still applies to the pending video.
                Utils.InvokeAfterRealtimeRandom(() => { pendingEvent.PerformAction(config.ads.video.showVideoResult); }, 0.2f, 0.5f);
            }
            else
            {
                // With no settings the outcome is always success after the delay.
                Utils.InvokeAfterRealtimeRandom(() =>
                                                {
                                                    IsShowing = false;
                                                    LastShown = new AdInfo { ProviderId = "TestVideo", Variant = variant, WasClicked = false };
                                                    if (ShowingSuccess != null)
                                                    {
                                                        ShowingSuccess(variant);
                                                    }
                                                }, 0.3f, 0.5f);
            }
        }

        public void Cache(String variant)
        {
            Log.InfoFormat("Cache video '{0}'", variant);
        }

        /// <summary>
        /// The variant is ignored. With settings the answer is the single isAvailable flag; without
        /// settings it is true.
        /// </summary>
        public Boolean IsAvailable(String variant)
        {
            if (config != null)
            {
                return config.ads.video.isAvailable;
            }
            return true;
        }

        #endregion
    }

    [Serializable]
    public class VideoConfig
    {
        /// <summary>
        /// No initializer, so it starts false and videos report unavailable until settings set it.
        /// This differs from the true answer given when no settings exist at all.
        /// </summary>
        public bool isAvailable;
        public ActionResultExtended showVideoResult;
    }
}
