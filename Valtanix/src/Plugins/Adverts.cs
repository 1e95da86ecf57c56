/*
 * Declares the game-facing advertising surface. IAds gathers four formats: banner, interstitial,
 * video and interactive icons. Each format has its own Initialize, Deinitialize and events. Most
 * events carry a variant string naming the ad involved. Interstitial and video also expose the
 * last ad shown as an IAdInfo holding the provider id, the variant and whether it was clicked.
 */
using System;
using UnityEngine;

namespace Valtanix.Plugins.Adverts
{
    public interface IAds
    {
        IBanner Banner { get; }
        IInterstitial Interstitial { get; }
        IVideo Video { get; }
        IInteractiveIcons InteractiveIcons { get; }
        bool IsBackgroundAdActive { get; set; }

        void Initialize();
        void Deinitialize();
        void BlockAdsAfterInapp();
    }

    public interface IAdInfo
    {
        string ProviderId { get; }
        string Variant { get; }
        bool WasClicked { get; }
    }

    public enum BannerPlacement
    {
        TopCenter,
        BottomCenter
    }

    public interface IBanner
    {
        event Action<string> BannerShowSuccess;
        event Action<string> BannerShowFail;
        event Action BannerHide;

        string ShownVariant { get; }
        bool IsShown { get; }

        void Initialize();
        void Deinitialize();
        /// <summary>
        /// Both arguments are optional: variant defaults to null and placement to BottomCenter. C#
        /// takes default values from the declared type at the call site, so code holding the
        /// concrete class gets that class's own defaults.
        /// </summary>
        void Show(string variant = null, BannerPlacement bannerPlacement = BannerPlacement.BottomCenter);
        void Hide();
    }

    public interface IInterstitial
    {
        event Action<string> InterstitialWillShow;
        event Action<string> InterstitialShowFail;
        event Action<string> InterstitialHide;

        IAdInfo LastShown { get; }
        string ShownVariant { get; }
        bool IsShown { get; }

        void Initialize();
        void Deinitialize();
        void Show(string variant = null);
        void ShowCached(string variant = null);
        void ShowMoreGames();
        bool IsMoreGamesAvailable();
        void Cache(string variant);
        void Hide();
    }

    public interface IVideo
    {
        event Action<string> ShowingStart;
        event Action<string> ShowingSuccess;
        event Action<string> ShowingFail;
        event Action<string> ShowingCancel;
        /// <summary>
        /// AvailabilityChange pairs a variant with a bool, the only event in this file that carries
        /// more than a single string.
        /// </summary>
        event Action<string, bool> AvailabilityChange;

        IAdInfo LastShown { get; }
        string ShownVariant { get; }
        bool IsShowing { get; }

        void Initialize();
        void Deinitialize();
        /// <summary>
        /// The parameterless Show is a separate overload here, not a default argument as in IBanner
        /// and IInterstitial.
        /// </summary>
        void Show();
        void Show(string variant);
        void Cache(string variant);
        bool IsAvailable(string variant);
    }

    public interface IInteractiveIcons
    {
        event Action<string> IconsShown;
        event Action<string> IconsHidden;

        bool IsShown { get; }

        void Initialize();
        void Deinitialize();
        bool IsAvailable();
        void RegisterSceneInteractiveIcon(int iconId);
        void UnegisterSceneInteractiveIcon(int iconId, float timeToHide);
        void RegisterInteractiveIconPlacement(int xPos, int yPos, int size);
        /// <summary>
        /// Unregistering a placement passes only its x and y plus a float hide delay, not the size
        /// given when it was registered.
        /// </summary>
        void UnregisterInteractiveIconPlacement(int xPos, int yPos, float timeToHide);
        void InitializeCoreUIInteractiveIcon(GameObject gameObject);
        void Show(string variant);
        void Hide(string variant);
    }
}
