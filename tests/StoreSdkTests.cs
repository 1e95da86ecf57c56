/*
 * Runs the Android store purchase validators against a local IapValidationServer. The constructor
 * starts Core and redirects the validation host to the local server through UNITY_WWW_REDIRECT. It
 * sets the config id cfg1 and registers a fresh RSA public key under it, and Dispose undoes each
 * step. Each validation test builds a purchase, validates it and captures the args of whichever
 * event fires. Two further tests check the Java store service's proxy object and the store
 * providers' store page and test mode.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using PM.Utils;
using StandIns;
using UnityEngine;
using ValtaRo.SDK.NativeStore;
using Xunit;

namespace Tests
{
    public class StoreSdkTests : CoreTest
    {
        /// <summary>
        /// The server records each request and its count. It answers paid only after AnswerPaid is
        /// called.
        /// </summary>
        private readonly IapValidationServer server = new IapValidationServer();
        /// <summary>
        /// Replies signed with this key verify against the public key registered under cfg1.
        /// </summary>
        private readonly RSA key = RSA.Create(2048);
        /// <summary>
        /// Both stay null until the matching validator event fires. The tests tell success from
        /// failure by which one is set.
        /// </summary>
        private AndroidNativeStoreValidator.ValidatePurchaseArgs succeeded, failed;

        public StoreSdkTests()
        {
            StartCore();
            // Maps the validation host onto the local server's address, so requests reach the
            // server in this process.
            Environment.SetEnvironmentVariable("UNITY_WWW_REDIRECT", "https://iap-validation.example=" + server.Address);
            PluginManager.Initialize(new Dictionary<string, string> { { "PM_IAP_VER_ID", "cfg1" } });
            // The key is stored as Base64 SubjectPublicKeyInfo under the same id that
            // PM_IAP_VER_ID selects above.
            StoreKitSecrets.PubKeys["cfg1"] = Convert.ToBase64String(key.ExportSubjectPublicKeyInfo());
        }

        public override void Dispose()
        {
            // PubKeys and the environment variable are static for the whole process, so they are
            // reset for the next test.
            StoreKitSecrets.PubKeys.Clear();
            Environment.SetEnvironmentVariable("UNITY_WWW_REDIRECT", null);
            server.Dispose();
            base.Dispose();
        }

        /// <summary>
        /// Builds a Java purchase with the fields the validators read. verifyUrl is only checked by
        /// the Samsung test.
        /// </summary>
        private static AndroidJavaObject JavaPurchase()
        {
            var purchase = new AndroidJavaObject("com.valtaro.sdk.Purchase");
            purchase.Set("productId", "coins_small");
            purchase.Set("purchaseToken", "token-1");
            purchase.Set("priceAmount", 0.99);
            purchase.Set("currencyCode", "USD");
            purchase.Set("verifyUrl", "https://verify.example.invalid/1");
            return purchase;
        }

        private void Validate(AndroidNativeStoreValidator validator, Valtanix.Native.IPurchaseArgs purchase)
        {
            validator.ValidatePurchaseSucceeded += args => succeeded = args;
            validator.ValidatePurchaseFailed += args => failed = args;
            validator.ValidatePurchase(purchase);
            // 15 s leaves room for the retry in the transport-error test.
            RunUntil(() => succeeded != null || failed != null, 15f);
        }

        [Fact]
        public void UnpaidPurchaseFailsValidation()
        {
            // No AnswerPaid was set up, so validation must fail after exactly one request.
            // base_cost joins product id and price, giving "coins_small:0.99". The salt sent is 20
            // characters long.
            Validate(new GooglePlayStoreValidator(), new GooglePlayStoreService.GooglePlayPurchaseInfo(new GooglePlayStoreService(), JavaPurchase()));
            Assert.Null(succeeded);
            Assert.Equal("token-1", failed.PurchaseToken);
            Assert.Equal(1, server.Requests);
            var request = server.LastRequest;
            Assert.Equal("coins_small", (string)request["productId"]);
            Assert.Equal("token-1", (string)request["token"]);
            Assert.Equal("cfg1", (string)request["configId"]);
            Assert.Equal("coins_small:0.99", (string)request["base_cost"]);
            Assert.Equal("USD", (string)request["currency"]);
            Assert.Equal(20, ((string)request["salt"]).Length);
        }

        [Fact]
        public void PaidPurchaseSignedByTheServerSucceeds()
        {
            // The reply is signed with the registered key. The Samsung validator sends verifyURL
            // and purchaseID as well, and the success args carry BaseCost "0.99" and Sandboxed
            // true.
            server.AnswerPaid(key);
            Validate(new SamsungStoreValidator(), new SamsungStoreService.SamsungPurchaseInfo(new SamsungStoreService(), JavaPurchase()));
            Assert.Null(failed);
            Assert.Equal("token-1", succeeded.PurchaseToken);
            Assert.Equal("0.99", succeeded.BaseCost);
            Assert.True(succeeded.Sandboxed);
            Assert.Equal("https://verify.example.invalid/1", (string)server.LastRequest["verifyURL"]);
            Assert.Equal("token-1", (string)server.LastRequest["purchaseID"]);
        }

        [Fact]
        public void ReplyWithAWrongSaltFails()
        {
            // The reply echoes a salt different from the one in the request, so validation must
            // fail.
            server.AnswerPaid(key, "not-the-request-salt");
            Validate(new GooglePlayStoreValidator(), new GooglePlayStoreService.GooglePlayPurchaseInfo(new GooglePlayStoreService(), JavaPurchase()));
            Assert.NotNull(failed);
        }

        [Fact]
        public void ReplySignedWithAnotherKeyFails()
        {
            // The reply is signed with a key that is not registered, so validation fails.
            server.AnswerPaid(RSA.Create(2048));
            // This purchase is built from the product id only. No verifyURL is sent, and the
            // failure args have no BaseCost.
            Validate(new SamsungStoreValidator(), new SamsungStoreService.SamsungPurchaseInfo(new SamsungStoreService(), "coins_small"));
            Assert.NotNull(failed);
            Assert.Null(failed.BaseCost);
            Assert.Null(server.LastRequest["verifyURL"]);
        }

        [Fact]
        public void TransportErrorIsRetriedOnceThenFails()
        {
            // The server is closed first so every request fails. The redirect still points at its
            // old address, and the log must show attempts 0 and 1 before the failure.
            var address = server.Address;
            server.Dispose();
            Environment.SetEnvironmentVariable("UNITY_WWW_REDIRECT", "https://iap-validation.example=" + address);
            Validate(new GooglePlayStoreValidator(), new GooglePlayStoreService.GooglePlayPurchaseInfo(new GooglePlayStoreService(), JavaPurchase()));
            Assert.NotNull(failed);
            Assert.Contains(Logs, l => l.Contains("Attempt 0 returned error"));
            Assert.Contains(Logs, l => l.Contains("Attempt 1 returned error"));
        }

        [Fact]
        public void GooglePlayStoreServiceCreatesItsJavaStoreAndProxy()
        {
            var service = new GooglePlayStoreService();
            // Initialize logs the Java store's initialize call. It creates a GameObject named
            // after the service, whose AndroidNativeStoreComponent points back to the service.
            service.Initialize();
            Assert.Contains("AndroidJavaObject com.valtaro.sdk.googleplaystore.GooglePlayNativeStore.initialize()", Logs);
            var proxy = GameObject.Find("GooglePlayStoreService");
            Assert.Same(service, proxy.GetComponent<AndroidNativeStoreComponent>().Service);

            // Deinitialize removes the component but leaves the GameObject, so the test destroys
            // it itself.
            service.Deinitialize();
            Assert.Null(proxy.GetComponent<AndroidNativeStoreComponent>());
            UnityEngine.Object.Destroy(proxy);

            // The Samsung service creates no proxy GameObject.
            new SamsungStoreService().Initialize();
            Assert.Null(GameObject.Find("SamsungStoreService"));
        }

        [Fact]
        public void StoreProvidersOpenTheStorePageAndTellTheirMode()
        {
            var googlePlay = new GooglePlayStoreProvider();
            var samsung = new SamsungStoreProvider();
            googlePlay.OpenApplicationStorePage("com.valtaro.game");
            samsung.OpenApplicationStorePage("com.valtaro.game");
            Assert.Contains("Application.OpenURL market://details?id=com.valtaro.game", Logs);
            Assert.Contains("Application.OpenURL samsungapps://ProductDetail/com.valtaro.game", Logs);
            Assert.False(googlePlay.IsTestMode);
            // Samsung reports test mode until SAMSUNG_STORE_MODE is set to PRODUCTION. Google Play
            // never does.
            Assert.True(samsung.IsTestMode);
            PluginManager.Initialize(new Dictionary<string, string> { { "SAMSUNG_STORE_MODE", "PRODUCTION" } });
            Assert.False(samsung.IsTestMode);
        }
    }
}
