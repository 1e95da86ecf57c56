/*
 * Covers the store facade of TestPluginsService with Core started from the shipped config: item
 * initialization, purchase, restore, prices and subscriptions. Failures are switched on through
 * the store section of the config. Results of InitItems, PurchaseItem and RestoreItems arrive on
 * later frames and are awaited with RunUntil.
 */
using System.Collections.Generic;
using Valtanix.Native;
using Valtanix.Plugins;
using Xunit;

namespace Tests
{
    public class StoreTests : CoreTest
    {
        [Fact]
        public void PurchaseRaisesBothSuccessEventsWithItsArgs()
        {
            StartCore();
            var store = Plugins.Store;
            bool initialized = false;
            string purchased = null;
            IPurchaseArgs args = null;
            store.InitItemsSuccess += () => initialized = true;
            store.PurchaseSuccess += (id, restored) => purchased = id + ":" + restored;
            // A successful purchase raises both events: PurchaseSuccess with the id and a restored
            // flag, and PurchaseSucceeded with the full IPurchaseArgs.
            store.PurchaseSucceeded += (id, a) => args = a;

            // The duplicate id is accepted. Items count as initialized as soon as InitItems
            // returns, before InitItemsSuccess fires.
            store.InitItems(new[] { "coins_small", "coins_small", "coins_large" });
            Assert.True(store.IsItemInitialized("coins_large"));
            Assert.False(store.IsItemInitialized("other"));
            RunUntil(() => initialized);

            // The true passed here does not show up as the restored flag. PurchaseSuccess reports
            // "coins_small:False", and the args are marked sandboxed.
            store.PurchaseItem("coins_small", true);
            RunUntil(() => args != null);
            Assert.Equal("coins_small:False", purchased);
            Assert.Equal("coins_small", args.ProductId);
            Assert.True(args.Sandboxed);
        }

        [Fact]
        public void FailingStoreRaisesFailEvents()
        {
            StartCore(c =>
            {
                c["store"]["purchaseItemResult"] = "Fail";
                c["store"]["restoreItemsResult"] = "Fail";
                c["store"]["initItemsResult"] = "Fail";
            });
            var store = Plugins.Store;
            var failures = new List<string>();
            store.PurchaseFail += id => failures.Add(id);
            store.RestoreFail += () => failures.Add("restore");
            store.InitItemsFail += () => failures.Add("init");

            store.InitItems(new[] { "coins_small" });
            // All three results are switched to Fail. Only their presence is checked, not their
            // order.
            store.PurchaseItem("coins_small", true);
            store.RestoreItems();
            RunUntil(() => failures.Count == 3);
            Assert.Contains("coins_small", failures);
            Assert.Contains("restore", failures);
            Assert.Contains("init", failures);
        }

        [Fact]
        public void RestoreReplaysRestoredIdsAfterRestoreSuccess()
        {
            StartCore();
            var store = Plugins.Store;
            var events = new List<string>();
            store.RestoreSuccess += () => events.Add("restored");
            store.PurchaseSuccess += (id, restored) => events.Add(id + ":" + restored);

            // RestoreSuccess comes first. Then each restored id from the config (here no_ads) is
            // replayed as PurchaseSuccess with restored true, in exactly this order.
            store.RestoreItems();
            RunUntil(() => events.Count == 2);
            Assert.Equal(new[] { "restored", "no_ads:True" }, events);
        }

        [Fact]
        public void PricesHonourThePerItemOverride()
        {
            StartCore();
            var store = Plugins.Store;
            // coins_large has a per-item price override of 4.99. Its formatted price adds the
            // currency sign, and the "with name" form appends the currency code. coins_small keeps
            // 0.99.
            Assert.Equal("4.99", store.GetItemPrice("coins_large"));
            Assert.Equal("$4.99", store.GetItemFormattedPrice("coins_large"));
            Assert.Equal("4.99 USD", store.GetItemFormattedPriceWithName("coins_large"));
            Assert.Equal("0.99", store.GetItemPrice("coins_small"));
            Assert.Equal("$0.99", store.GetItemFormattedPrice("coins_small"));
        }

        [Fact]
        public void SubscriptionsComeFromConfig()
        {
            StartCore();
            var store = Plugins.Store;
            // Only vip_monthly is configured as active. It is not in a trial, and its expiration
            // date is the default DateTime.
            Assert.True(store.IsSubscriptionsActive("vip_monthly"));
            Assert.False(store.IsSubscriptionsActive("vip_yearly"));
            Assert.Equal(SubscriptionTrialState.NotInTrial, store.GetSubscriptionTrialState("vip_monthly"));
            Assert.Equal(default(System.DateTime), store.GetSubscriptionExpirationDate("vip_monthly"));
        }
    }
}
