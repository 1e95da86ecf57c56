/*
 * Declares the service a game reaches platform features through: IPluginsService hands out one
 * interface per area, raises Initialized and ResetInapps, and takes the game's state through
 * SetGameState. IStoreNative covers in-app purchases, restores, prices and subscriptions, and
 * reports purchase, restore and item-loading results only through events, since those calls return
 * nothing.
 */
using System;
using Valtanix.Plugins.Adverts;
using Valtanix.Plugins.Configuration;
using Valtanix.Plugins.GameServices;
using Valtanix.Plugins.LocalNotifications;
using Valtanix.Plugins.Privacy;
using Valtanix.Plugins.PushNotifications;
using Valtanix.Plugins.Social;
using Valtanix.Plugins.Sys;
using Valtanix.Plugins.Tracking;

namespace Valtanix.Plugins
{
    /// <summary>
    /// The platform plugins a game talks to: adverts, store, tracking, system, notifications,
    /// remote config, social, game services and privacy.
    /// </summary>
    public interface IPluginsService
    {
        event Action Initialized;
        event Action ResetInapps;

        IAds Ads { get; }
        IStoreNative Store { get; }
        ITracking Tracking { get; }
        ISystem System { get; }
        IPushNotification PushNotification { get; }
        ILocalNotification LocalNotification { get; }
        ISocial Social { get; }
        IConfig Config { get; }
        IGameServices GameServices { get; }
        IPrivacy Privacy { get; }

        /// <summary>
        /// Lets code that subscribes after the Initialized event has already fired find out that it
        /// missed it.
        /// </summary>
        bool IsInitialized { get; }

        void SetGameState(GameState gameState);
    }

    public enum GameState
    {
        /// <summary>
        /// Menu is the first member, so default(GameState) is Menu.
        /// </summary>
        Menu,
        Gameplay,
        Paused
    }

    public interface IStoreNative
    {
        event Action<string, bool> PurchaseSuccess;
        event Action<string, Native.IPurchaseArgs> PurchaseSucceeded;
        event Action<string> PurchaseFail;
        event Action RestoreSuccess;
        event Action RestoreFail;
        event Action InitItemsSuccess;
        event Action InitItemsFail;
        event Action<string> SubscriptionStarted;
        event Action<string> SubscriptionStopped;

        void Initialize();
        void Deinitialize();
        void InitItems(string[] items);
        bool IsItemInitialized(string itemId);
        void RestoreItems();
        /// <summary>
        /// Returns nothing; the outcome arrives on PurchaseSuccess, PurchaseSucceeded or
        /// PurchaseFail.
        /// </summary>
        void PurchaseItem(string itemId, bool isConsumable);
        string GetItemFormattedPrice(string itemId);
        string GetItemFormattedPriceWithName(string itemId);
        string GetItemPrice(string itemId);
        void OpenApplicationStorePage(string appId);
        void OpenApplicationStorePage();
        bool IsSubscriptionsActive(string itemId);
        DateTime GetSubscriptionExpirationDate(string itemId);
        SubscriptionTrialState GetSubscriptionTrialState(string itemId);
    }

    public enum SubscriptionTrialState
    {
        /// <summary>
        /// Undefined is the first member and so the default value, which keeps it apart from
        /// NotInTrial.
        /// </summary>
        Undefined,
        InTrial,
        NotInTrial
    }
}
