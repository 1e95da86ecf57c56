// Stand-in for the Tapjoy ad SDK (TapjoyUnity). There is no ad network here: a connect with a key
// connects, a placement's request comes back filled on the next frame, and its content "plays" for
// TAPJOY_VIDEO_SECONDS of real time (default 1.5). Settings, as environment variables:
// TAPJOY_NO_FILL lists placement names (comma-separated) whose requests come back empty.
// The currency balance is kept here; each completed video earns one point.
using System;
using System.Globalization;
using System.Linq;
using StandIns;
using UnityEngine;

namespace TapjoyUnity
{
    public static class Tapjoy
    {
        /// <summary>
        /// A fixed string here, not the real SDK's version number.
        /// </summary>
        public const string Version = "stand-in 1.0";

        private const string CurrencyName = "points";
        private static int balance;

        public static event Action OnConnectSuccess;
        public static event Action OnConnectFailure;
        public static event Action OnVideoStart;
        /// <summary>
        /// This stub never raises OnVideoError, OnGetCurrencyBalanceResponseFailure,
        /// OnAwardCurrencyResponse, OnAwardCurrencyResponseFailure or OnEarnedCurrency.
        /// </summary>
        public static event Action<string> OnVideoError;
        public static event Action OnVideoComplete;
        public static event Action<string, int> OnGetCurrencyBalanceResponse;
        public static event Action<string> OnGetCurrencyBalanceResponseFailure;
        public static event Action<string, int> OnSpendCurrencyResponse;
        public static event Action<string> OnSpendCurrencyResponseFailure;
        public static event Action<string, int> OnAwardCurrencyResponse;
        public static event Action<string> OnAwardCurrencyResponseFailure;
        public static event Action<string, int> OnEarnedCurrency;

        public static bool IsConnected { get; private set; }

        /// <summary>
        /// Connects with any non-empty key; an empty one fails and leaves the SDK disconnected.
        /// </summary>
        public static void Connect(string sdkKey)
        {
            IsConnected = !string.IsNullOrEmpty(sdkKey);
            Debug.Log("Tapjoy Connect " + (IsConnected ? "succeeded" : "failed"));
            // The connect events fire before Connect returns, whereas the real SDK reports the
            // connection later.
            if (IsConnected && OnConnectSuccess != null) OnConnectSuccess();
            if (!IsConnected && OnConnectFailure != null) OnConnectFailure();
        }

        /// <summary>
        /// This call, the debug switch and the tracking calls below only log and change nothing.
        /// </summary>
        public static void SubjectToGDPR(bool subjectToGDPR)
        {
            Debug.Log("Tapjoy SubjectToGDPR " + subjectToGDPR);
        }

        public static void SetDebugEnabled(bool enabled)
        {
            Debug.Log("Tapjoy SetDebugEnabled " + enabled);
        }

        public static void GetCurrencyBalance()
        {
            // Answers at once from the local balance, which starts at zero and is not kept across
            // runs; the real SDK asks its server and answers later.
            if (OnGetCurrencyBalanceResponse != null) OnGetCurrencyBalanceResponse(CurrencyName, balance);
        }

        public static void SpendCurrency(int amount)
        {
            if (amount > balance)
            {
                if (OnSpendCurrencyResponseFailure != null) OnSpendCurrencyResponseFailure("Balance too low");
                return;
            }
            balance -= amount;
            if (OnSpendCurrencyResponse != null) OnSpendCurrencyResponse(CurrencyName, balance);
        }

        public static void TrackEvent(string name, long value)
        {
            Debug.Log("Tapjoy TrackEvent " + name + " " + value);
        }

        public static void TrackEvent(string category, string name, string parameter1, string parameter2, long value)
        {
            Debug.Log("Tapjoy TrackEvent " + category + " " + name + " " + parameter1 + " " + parameter2 + " " + value);
        }

        public static void TrackPurchaseInAppleAppStore(string productId, string currencyCode, double productPrice, string transactionId, string campaignId)
        {
            Debug.Log("Tapjoy TrackPurchaseInAppleAppStore " + productId + " " + productPrice.ToString(CultureInfo.InvariantCulture) + " " + currencyCode);
        }

        public static void TrackPurchaseInGooglePlayStore(string skuDetails, string purchaseData, string dataSignature, string campaignId)
        {
            Debug.Log("Tapjoy TrackPurchaseInGooglePlayStore " + skuDetails);
        }

        internal static void VideoStarted()
        {
            if (OnVideoStart != null) OnVideoStart();
        }

        internal static void VideoCompleted()
        {
            balance += 1;
            if (OnVideoComplete != null) OnVideoComplete();
        }
    }

    public class TJPlacement
    {
        private readonly string name;
        private bool contentAvailable;
        private bool contentReady;

        public static event Action<TJPlacement> OnRequestSuccess;
        public static event Action<TJPlacement, string> OnRequestFailure;
        public static event Action<TJPlacement> OnContentReady;
        public static event Action<TJPlacement> OnContentShow;
        public static event Action<TJPlacement> OnContentDismiss;

        private TJPlacement(string name)
        {
            this.name = name;
        }

        public static TJPlacement CreatePlacement(string name)
        {
            return new TJPlacement(name);
        }

        public string GetName()
        {
            return name;
        }

        public bool IsContentAvailable()
        {
            return contentAvailable;
        }

        public bool IsContentReady()
        {
            return contentReady;
        }

        public void RequestContent()
        {
            StandInRunner.Later(() =>
            {
                if (!Tapjoy.IsConnected)
                {
                    if (OnRequestFailure != null) OnRequestFailure(this, "Not connected");
                    return;
                }
                var noFill = (Environment.GetEnvironmentVariable("TAPJOY_NO_FILL") ?? string.Empty).Split(',');
                contentAvailable = !noFill.Contains(name);
                if (OnRequestSuccess != null) OnRequestSuccess(this);
                if (contentAvailable)
                {
                    contentReady = true;
                    if (OnContentReady != null) OnContentReady(this);
                }
            });
        }

        /// <summary>
        /// Plays the content once: show and video start now, video complete and dismiss when it
        /// has played.
        /// </summary>
        public void ShowContent()
        {
            if (!contentReady)
            {
                return;
            }
            contentReady = false;
            contentAvailable = false;
            if (OnContentShow != null) OnContentShow(this);
            Tapjoy.VideoStarted();
            float seconds;
            if (!float.TryParse(Environment.GetEnvironmentVariable("TAPJOY_VIDEO_SECONDS"), NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
            {
                seconds = 1.5f;
            }
            StandInRunner.Later(() =>
            {
                Tapjoy.VideoCompleted();
                if (OnContentDismiss != null) OnContentDismiss(this);
            }, seconds);
        }
    }
}
