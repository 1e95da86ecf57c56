/*
 * Reports interstitial ads without displaying anything. Show raises InterstitialWillShow, marks
 * IsShown, then defers an outcome. On success it records a LastShown with a provider id and raises
 * InterstitialHide; on failure it records one with a null provider and raises
 * InterstitialShowFail. The outcome comes from the "testPlugins" settings read in Initialize and
 * is always success when there are none. ShowCached forwards to Show, Hide reports a close of the
 * last requested variant, and the caching and more-games calls only log or read settings.
 */
using System;
using Valtanix.Plugins.Adverts;
using Valtanix.TestPlugins.Utilities;
using Valtanix.TestPlugins.TestConfig;

namespace Valtanix.TestPlugins.Adverts
{
    public class Interstitial : IInterstitial
    {
        #region Fields

        public event Action<String> InterstitialWillShow;
        public event Action<String> InterstitialShowFail;
        public event Action<String> InterstitialHide;

        private TestPluginsConfig config;

        /// <summary>
        /// Set by each Show and read by every callback and by Hide when they run, so it holds the
        /// latest requested variant.
        /// </summary>
        private string lastShownVariant;

        private TestEvent showEvent;

        #endregion

        public Interstitial()
        {
        }

        #region Properties

        public IAdInfo LastShown { get; private set; }
        public String ShownVariant { get; private set; }
        public bool IsShown { get; private set; }

        #endregion

        #region Methods

        public void Initialize()
        {
            config = Core.Config.GetDeserializedPropertyTree<TestPluginsConfig>("testPlugins");
        }

        public void Deinitialize()
        {
        }

        public void Show(String variant = null)
        {
            lastShownVariant = variant;

            if ( InterstitialWillShow != null )
            {
                InterstitialWillShow(variant);
            }

            // IsShown is true from here until the deferred callback. Success counts as
            // shown-then-closed, so both outcomes set it back to false.
            IsShown = true;

            if (config != null)
            {
                showEvent = new TestEvent
                {
                    SuccessAction = () =>
                    {
                        ShownVariant = variant;
                        IsShown = false;
                        // Variant comes from lastShownVariant at callback time. If Show("a") and
                        // then Show("b") run before the first callback fires, the first callback
                        // raises InterstitialHide("a") but records Variant "b".
                        LastShown = new AdInfo { ProviderId = "TestInterstitial", Variant = lastShownVariant, WasClicked = false };
                        if (InterstitialHide != null)
                        {
                            InterstitialHide(variant);
                        }
                    },
                    FailAction = () =>
                    {
                        ShownVariant = null;
                        IsShown = false;
                        LastShown = new AdInfo { ProviderId = null, Variant = lastShownVariant, WasClicked = false };
                        if (InterstitialShowFail != null)
                        {
                            InterstitialShowFail(variant);
                        }
                    }
                };
                // The callback reads this local rather than showEvent, so a newer Show cannot swap
                // the event that a pending one performs.
                var pendingEvent = showEvent;
                Utils.InvokeAfterRealtimeRandom(() => { pendingEvent.PerformAction(config.ads.interstitial.showInterstitialResult); }, 0.2f, 0.5f);
            }
            else
            {
                // With no settings the outcome is always success, with wider delay bounds (0.2 to
                // 0.8) than the configured path.
                Utils.InvokeAfterRealtimeRandom(() =>
                                                {
                                                    ShownVariant = variant;
                                                    IsShown = false;
                                                    LastShown = new AdInfo { ProviderId = "TestInterstitial", Variant = lastShownVariant, WasClicked = false };
                                                    if (InterstitialHide != null)
                                                    {
                                                        InterstitialHide(variant);
                                                    }
                                                }, 0.2f, 0.8f);
            }
        }

        public void ShowCached(string variant = null)
        {
            Show(variant);
        }

        public void ShowMoreGames()
        {
            Log.Info("Show More Games");
        }

        /// <summary>
        /// Settings decide; without them, more games is reported available.
        /// </summary>
        public bool IsMoreGamesAvailable()
        {
            if (config != null)
            {
                return config.ads.interstitial.isMoreGamesAvailable;
            }
            return true;
        }

        public void Cache(String variant)
        {
            Log.InfoFormat("Cache interstitial {0}", variant);
        }

        /// <summary>
        /// Records a LastShown and raises InterstitialHide for the last requested variant;
        /// ShownVariant and IsShown are left as they are.
        /// </summary>
        public void Hide()
        {
            LastShown = new AdInfo { ProviderId = "TestInterstitial", Variant = lastShownVariant, WasClicked = false };

            if (InterstitialHide != null)
            {
                InterstitialHide(lastShownVariant);
            }
        }
        #endregion
    }

    [Serializable]
    public class InterstitialConfig
    {
        public ActionResult showInterstitialResult;
        /// <summary>
        /// Defaults to true. showInterstitialResult has no initializer and starts at the enum's
        /// default value.
        /// </summary>
        public bool isMoreGamesAvailable = true;
    }
}
