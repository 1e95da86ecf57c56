/*
 * Simulates the in-app store for tests. Purchases, restores and item initialization each run
 * through a TestEvent whose configured ActionResult picks the success or fail events, all handed
 * to Utils.InvokeAfterRealtimeRandom. Prices and subscription answers are read straight from
 * config.store. Initialize must run first, since it builds the init and restore routers that
 * InitItems and RestoreItems use. With no config loaded, the defaults differ by operation: init
 * and purchase succeed, restore fails, and prices fall back to fixed "0.99" strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valtanix.Plugins;
using Valtanix.Plugins.Sys;
using Valtanix.TestPlugins.TestConfig;
using Valtanix.TestPlugins.Utilities;
using JetBrains.Annotations;
using UnityEngine;

namespace Valtanix.TestPlugins.Store
{
    /// <summary>
    /// One per-item price override, matched to an item id by exact key; the first match in
    /// inappPrices wins.
    /// </summary>
    [Serializable]
    public class InappConfig
    {
        public string key = string.Empty;
        public string price = "0.99";
    }

    /// <summary>
    /// The purchase data sent with PurchaseSucceeded; ProductInfo is never set here, so listeners
    /// receive it as null.
    /// </summary>
    [Serializable]
    public class TestPurchaseArgs : Native.IPurchaseArgs
    {
        public string ProductId { get; set; }
        public Native.IProductInfo ProductInfo { get; set; }
        public string PurchaseToken { get; set; }
        public bool Restored { get; set; }
        public string BaseCost { get; set; }
        public bool Sandboxed { get; set; }
    }

    [Serializable]
    public class StoreNativeConfig
    {
        public TestConfig.ActionResult initItemsResult;
        public TestConfig.ActionResult purchaseItemResult;

        /// <summary>
        /// The formats receive the price string as argument {0}: "${0}" with "0.99" gives "$0.99",
        /// and "{0} USD" gives "0.99 USD".
        /// </summary>
        public string defaultFormattedPriceFormat = "${0}";
        public string defaultFormattedNamePriceFormat = "{0} USD";
        public string defaultPrice = "0.99";
        public List<InappConfig> inappPrices = new List<InappConfig>() { };
        public SubscriptionTrialState defaultSubscriptionTrialState;
        /// <summary>
        /// Each id listed here is reported as a restored purchase after a successful RestoreItems.
        /// </summary>
        public List<string> restoredItemsIds = new List<string>();
        public TestConfig.ActionResult restoreItemsResult;
        public List<string> activeSubscriptionItems = new List<string>();
    }

    public class StoreNative : IStoreNative
    {
        public event Action<string, bool> PurchaseSuccess;
        public event Action<string, Native.IPurchaseArgs> PurchaseSucceeded;
        public event Action<string> PurchaseFail;
        public event Action RestoreSuccess;
        public event Action RestoreFail;
        public event Action InitItemsSuccess;
        public event Action InitItemsFail;
        /// <summary>
        /// The accessors discard handlers, so subscribing is accepted but these events are never
        /// raised.
        /// </summary>
        public event Action<string> SubscriptionStarted { add {} remove {} }
        public event Action<string> SubscriptionStopped { add { } remove { } }

        private TestPluginsConfig config;

        private TestConfig.TestEvent initTestEvent;
        private TestConfig.TestEvent purchaseTestEvent;
        private TestConfig.TestEvent restoreTestEvent;

        /// <summary>
        /// Ids passed to InitItems, kept without duplicates and never cleared; IsItemInitialized
        /// searches it.
        /// </summary>
        private readonly List<ItemInfo> initializedItems = new List<ItemInfo>();

        public void Initialize()
        {
            config = Core.Config.GetDeserializedPropertyTree<TestPluginsConfig>("testPlugins");
            
            initTestEvent = new TestConfig.TestEvent
            {
                SuccessAction = () => { if (InitItemsSuccess != null) InitItemsSuccess(); },
                FailAction = () => { if (InitItemsFail != null) InitItemsFail(); }
            };

            restoreTestEvent = new TestConfig.TestEvent
            {
                SuccessAction = () =>
                {
                    if (RestoreSuccess != null) RestoreSuccess();

                    // The restored-item reports are scheduled separately after RestoreSuccess, so
                    // listeners see RestoreSuccess first and then PurchaseSuccess(id, true) for
                    // each id in list order.
                    if (config != null && config.store != null && config.store.restoredItemsIds != null)
                    Utils.InvokeAfterRealtimeRandom(() =>
                    {
                        config.store.restoredItemsIds.ForEach(x =>
                        {
                            if (PurchaseSuccess != null)
                                PurchaseSuccess(x, true);
                        });
                    },0.1f, 0.2f);
                },
                FailAction = () => { if (RestoreFail != null) RestoreFail(); }
            };
        }

        public void Deinitialize()
        {

        }

        public void InitItems(string[] items)
        {
            // A null items array throws here before anything is scheduled; ids already present are
            // skipped, e.g. InitItems(["a","b"]) then InitItems(["b","c"]) leaves a, b, c.
            for (int i = 0; i < items.Length; i++)
            {
                if (initializedItems.All(x => x.id != items[i]))
                {
                    initializedItems.Add(new ItemInfo(items[i]));
                }
            }

            Utils.InvokeAfterRealtimeRandom(() =>
            {
                // Without config, initialization reports success; with config, the result is read
                // when the action runs.
                initTestEvent.PerformAction(config != null ? config.store.initItemsResult : TestConfig.ActionResult.Success);
            },0.5f, 0.8f);
        }

        public bool IsItemInitialized(string itemId)
        {
            return initializedItems.Any(i => i.id == itemId);
        }

        public void RestoreItems()
        {
            Utils.InvokeAfterRealtimeRandom(() =>
            {
                // Without config a restore reports failure, the opposite default from InitItems
                // and PurchaseItem.
                restoreTestEvent.PerformAction(config != null ? config.store.restoreItemsResult : TestConfig.ActionResult.Fail);
            }, 0.2f, 0.4f);
        }

        /// <summary>
        /// isConsumable does not affect the outcome. The router is built inside the scheduled
        /// action, so purchaseTestEvent only holds the latest purchase that has already run, while
        /// each purchase still reports its own itemId.
        /// </summary>
        public void PurchaseItem(string itemId, bool isConsumable)
        {
            Utils.InvokeAfterRealtimeRandom(() =>
            {
                purchaseTestEvent = new TestConfig.TestEvent
                {
                    SuccessAction = () =>
                    {
                        // PurchaseSuccess runs before PurchaseSucceeded; the args are always
                        // sandboxed and not restored, with base cost "0.99" and an empty token
                        // regardless of configured prices.
                        if (PurchaseSuccess != null)
                            PurchaseSuccess(itemId, false);
                        if (PurchaseSucceeded != null)
                            PurchaseSucceeded(itemId, new TestPurchaseArgs()
                            {
                                ProductId = itemId,
                                    BaseCost = "0.99",
                                    PurchaseToken = String.Empty,
                                    Restored = false,
                                    Sandboxed = true
                            });
                    },
                    FailAction = () =>
                    {
                        if (PurchaseFail != null) PurchaseFail(itemId);
                    }
                };

                if (config != null)
                {
                    purchaseTestEvent.PerformAction(config.store.purchaseItemResult);
                }
                else
                {
                    purchaseTestEvent.PerformAction(TestConfig.ActionResult.Success);
                }
            }, 0.2f, 0.4f);
        }

        public string GetItemFormattedPrice(string itemId)
        {
            if (config != null)
            {
                // Uses the per-item override when present.
                return string.Format(config.store.defaultFormattedPriceFormat, GetInappConfigPrice(itemId));
            }

            return "$0.99";
        }

        public string GetItemFormattedPriceWithName(string itemId)
        {
            if (config != null)
            {
                return string.Format(config.store.defaultFormattedNamePriceFormat, GetInappConfigPrice(itemId));
            }

            return "0.99 USD";
        }

        /// <summary>
        /// Example: defaultPrice "0.99" and inappPrices holding key "gems" with price "4.99" give
        /// "4.99" for "gems" and "0.99" for any other id. Returns null only without config, a case
        /// both callers rule out first.
        /// </summary>
        private string GetInappConfigPrice(string itemId)
        {
            if (config == null)
                return null;

            string price = config.store.defaultPrice;
            InappConfig inappConfig = config.store.inappPrices.FirstOrDefault(x => x.key == itemId);
            if (inappConfig != null)
            {
                price = inappConfig.price;
            }

            return price;
        }

        /// <summary>
        /// Returns the per-item override when present, like the formatted prices.
        /// </summary>
        public string GetItemPrice(string itemId)
        {
            if (config != null)
            {
                return GetInappConfigPrice(itemId);
            }

            return "0.99";
        }

        public void OpenApplicationStorePage(string appId)
        {
            Log.InfoFormat("OpenApplicationStorePage for {0}", appId);
        }

        public void OpenApplicationStorePage()
        {
            Log.Info("OpenApplicationStorePage");
        }

        /// <summary>
        /// Exact, case-sensitive match against activeSubscriptionItems; a missing store section or
        /// list counts as inactive.
        /// </summary>
        public bool IsSubscriptionsActive(string itemId)
        {
            if (config != null && config.store != null && config.store.activeSubscriptionItems != null)
            {
                return config.store.activeSubscriptionItems.Any(activeSub => activeSub == itemId);
            }
            return false;
        }

        /// <summary>
        /// Always default(DateTime), that is DateTime.MinValue, whatever the item.
        /// </summary>
        public DateTime GetSubscriptionExpirationDate(string itemId)
        {
            return new DateTime();
        }

        /// <summary>
        /// Every item gets the same configured trial state; Undefined without config.
        /// </summary>
        public SubscriptionTrialState GetSubscriptionTrialState(string itemId)
        {
            if (config != null && config.store != null)
            {
                return config.store.defaultSubscriptionTrialState;
            }

            return SubscriptionTrialState.Undefined;
        }
        
        /// <summary>
        /// Identity of an initialized item; Equals and GetHashCode both go by id with ordinal
        /// string comparison, so two instances with the same id are equal.
        /// </summary>
        private class ItemInfo
        {
            public readonly string id;

            public ItemInfo(string id)
            {
                this.id = id;
            }

            public override bool Equals(object obj)
            {
                if (ReferenceEquals(this, obj))
                {
                    return true;
                }

                if (obj == null || GetType() != obj.GetType())
                {
                    return false;
                }

                ItemInfo p = (ItemInfo) obj;
                return id.Equals(p.id);
            }

            public override int GetHashCode()
            {
                return id.GetHashCode();
            }
        }
    }
}
