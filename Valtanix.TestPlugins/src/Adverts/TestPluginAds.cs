/*
 * Implements the IAds interfaces without displaying anything: results come from settings and are
 * reported after a delay. Ads creates one Banner, Interstitial, Video and InteractiveIcons and
 * forwards Initialize and Deinitialize to each in that order. Banner.Initialize loads the
 * "testPlugins" settings. Banner.Show then defers a callback that either records the variant and
 * raises BannerShowSuccess, or clears it and raises BannerShowFail, as the banner result there
 * decides. When no settings were loaded, every Show succeeds. AdInfo is the record the other ad
 * types keep as LastShown.
 */
using System;
using Valtanix.Plugins.Adverts;
using Valtanix.TestPlugins.TestConfig;
using Valtanix.TestPlugins.Utilities;

namespace Valtanix.TestPlugins.Adverts
{
    public class AdInfo : IAdInfo
    {
        public AdInfo()
        {
        }

        public string ProviderId { get; set; }
        public string Variant { get; set; }

        public bool WasClicked { get; set; }
    }

    public class Ads : IAds
    {
        /// <summary>
        /// The four parts are built here, so the properties are never null. Each part reads its
        /// settings only in Initialize, so Initialize must run before Show for configured results
        /// to apply.
        /// </summary>
        public Ads()
        {
            Banner = new Banner();
            Interstitial = new Interstitial();
            Video = new Video();

            InteractiveIcons = new InteractiveIcons();
        }

        public IBanner Banner { get; private set; }

        public IInterstitial Interstitial { get; private set; }

        public IVideo Video { get; private set; }

        public IInteractiveIcons InteractiveIcons { get; private set; }

        #region Properties

        /// <summary>
        /// A flag that only callers set and read; nothing in this class reacts to it.
        /// </summary>
        public bool IsBackgroundAdActive { get; set; }

        #endregion

        #region Methods

        public void Initialize()
        {
            Banner.Initialize();
            Interstitial.Initialize();
            Video.Initialize();

            InteractiveIcons.Initialize();
        }

        public void Deinitialize()
        {
            Banner.Deinitialize();
            Interstitial.Deinitialize();
            Video.Deinitialize();

            InteractiveIcons.Deinitialize();
        }

        public void BlockAdsAfterInapp()
        {
            Log.Info("BlockAdsAfterInapp");
        }

        #endregion
    }

    /// <summary>
    /// Each section starts as a new instance, so a freshly constructed AdsConfig has no null
    /// section.
    /// </summary>
    [Serializable]
    public class AdsConfig
    {
        public BannerConfig banner = new BannerConfig();
        public InterstitialConfig interstitial = new InterstitialConfig();
        public InteractiveIconsConfig interactiveIcons = new InteractiveIconsConfig();
        public VideoConfig video = new VideoConfig();
    }

    public class Banner : IBanner
    {
        #region Fields

        public event Action<string> BannerShowSuccess;
        public event Action<string> BannerShowFail;
        public event Action BannerHide;

        /// <summary>
        /// Null until Initialize, and still null if the settings lookup yields null; Show then
        /// takes the always-succeed path.
        /// </summary>
        private TestPluginsConfig config;

        private TestEvent showEvent;

        #endregion

        public Banner()
        {
        }

        #region Properties

        public string ShownVariant { get; private set; }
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

        /// <summary>
        /// Only logs here and defers the outcome. IsShown and ShownVariant keep their old values
        /// until the callback runs.
        /// </summary>
        public void Show(string variant = null, BannerPlacement bannerPlacement = BannerPlacement.BottomCenter)
        {
            Log.InfoFormat("Banner Show {0} @ {1}", variant, bannerPlacement);

            if (config != null)
            {
                // Each Show replaces this field; its delayed callback keeps its own event, so a
                // second Show inside the delay does not change what the first one reports.
                showEvent = new TestEvent
                {
                    SuccessAction = () =>
                    {
                        ShownVariant = variant;
                        IsShown = true;
                        if (BannerShowSuccess != null)
                        {
                            BannerShowSuccess(variant);
                        }
                    },
                    FailAction = () =>
                    {
                        ShownVariant = null;
                        IsShown = false;
                        if (BannerShowFail != null)
                        {
                            BannerShowFail(variant);
                        }
                    }
                };
                var pendingEvent = showEvent;
                // The result is read from config when the callback fires, not when Show is called,
                // so changing showBannerResult in between changes the outcome of a pending show.
                Utils.InvokeAfterRealtimeRandom(() => { pendingEvent.PerformAction(config.ads.banner.showBannerResult); }, 0.2f, 0.5f);
            }
            else
            {
                // Without settings the outcome is always success, with the same delay bounds.
                Utils.InvokeAfterRealtimeRandom(() =>
                                                {
                                                    ShownVariant = variant;
                                                    IsShown = true;
                                                    if (BannerShowSuccess != null)
                                                    {
                                                        BannerShowSuccess(variant);
                                                    }
                                                }, 0.2f, 0.5f);
            }
        }

        /// <summary>
        /// Clears the state and raises BannerHide even when no banner was shown, so listeners can
        /// get a hide with no earlier success.
        /// </summary>
        public void Hide()
        {
            Log.InfoFormat("Banner Hide. Shown variant is '{0}'", ShownVariant);
            ShownVariant = null;
            IsShown = false;

            if (BannerHide != null)
            {
                BannerHide();
            }
        }

        #endregion
    }

    [Serializable]
    public class BannerConfig
    {
        public ActionResult showBannerResult;
    }
}
