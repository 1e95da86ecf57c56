/*
 * Checks a store purchase with a remote server and reports the result through two events.
 * ValidatePurchase starts a coroutine on the core MonoBehaviour host, which posts the URL and
 * payload built by a subclass. On a network error it retries once, then raises
 * ValidatePurchaseFailed. A reply counts as valid only if its last 256 bytes are an RSA/SHA-256
 * signature over the JSON in front of them and that JSON echoes the salt that was sent. Only then
 * does ValidatePurchaseSucceeded fire, with fields parsed into ValidatePurchaseArgs.
 */
namespace ValtaRo.SDK.NativeStore
{
    using Valtanix;
    using Valtanix.Native;
    using Valtanix.Serialization.Json;
    using PM.Utils;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using UnityEngine;

    public abstract class AndroidNativeStoreValidator
    {
        /// <summary>
        /// Includes the first try, so attempts 0 and 1 run: one retry after a failed request.
        /// </summary>
        private const int MAX_ATTEMPTS = 2;
        /// <summary>
        /// Number of trailing reply bytes that hold the signature, the size of an RSA-2048
        /// signature.
        /// </summary>
        private const int SIGNATURE_LENGTH = 256;

        public event Action<ValidatePurchaseArgs> ValidatePurchaseSucceeded;
        public event Action<ValidatePurchaseArgs> ValidatePurchaseFailed;

        protected AndroidNativeStoreValidator()
        { }

        public void ValidatePurchase(IPurchaseArgs args)
        => Core.MonoBehaviourHost.StartCoroutine(ProcessValidation(args, 0));

        protected virtual string GetServerUrl()
        => string.Empty;

        /// <summary>
        /// Subclasses return the request body and the salt placed in it, which the reply must later
        /// echo back.
        /// </summary>
        protected virtual byte[] GetPayload(IPurchaseArgs args, out string salt)
        {
            salt = string.Empty;
            return new byte[] { };
        }

        private IEnumerator ProcessValidation(IPurchaseArgs args, int attempt)
        {
            Log.Info($"{nameof(AndroidNativeStoreValidator)}::{nameof(ProcessValidation)}");
            // Giving WWW a body makes it a POST. The salt stays local so this attempt's reply is
            // checked against it.
            var www = new WWW(GetServerUrl(), GetPayload(args, out var salt));

            yield return www;

            // A request that is unfinished or has a non-null error uses up one attempt.
            if (!www.isDone || www.error != null)
            {
                Log.Info($"{nameof(AndroidNativeStoreValidator)}::{nameof(ProcessValidation)} Attempt {attempt} returned error: {www.error}");
                attempt += 1;
                // A retry is a new coroutine that calls GetPayload again, so it sends a fresh
                // salt. The final failure carries a null dictionary, which leaves BaseCost null
                // and Sandboxed false.
                if (attempt < MAX_ATTEMPTS)
                    Core.MonoBehaviourHost.StartCoroutine(ProcessValidation(args, attempt));
                else
                    ValidatePurchaseFailed?.Invoke(new ValidatePurchaseArgs(args.PurchaseToken, null));
            }
            else
                ProcessResponse(www, args, salt, attempt);
        }

        private void ProcessResponse(WWW www, IPurchaseArgs args, string salt, int attempt)
        {
            if (ValidateResponse(www.bytes, salt, out var jsonDict))
            {
                Log.Info($"{nameof(AndroidNativeStoreValidator)}::{nameof(ProcessResponse)} Attempt {attempt} succeeded");
                ValidatePurchaseSucceeded?.Invoke(new ValidatePurchaseArgs(args.PurchaseToken, jsonDict));
            }
            else
            {
                Log.Info($"{nameof(AndroidNativeStoreValidator)}::{nameof(ProcessResponse)} Attempt {attempt} failed at response validation");
                ValidatePurchaseFailed?.Invoke(new ValidatePurchaseArgs(args.PurchaseToken, null));
            }
        }

        private bool ValidateResponse(byte[] data, string salt, out Dictionary<string, object> jsonDict)
        {
            // A reply of 256 bytes or fewer has no room for data plus signature and fails.
            if (data.Length > SIGNATURE_LENGTH)
            {
                // The public key is chosen by the PM_IAP_VER_ID parameter. If that id has no
                // entry, a fixed fallback string is passed as the key.
                var key = StoreKitSecrets.PubKeys.ContainsKey(PluginManager.GetParameter("PM_IAP_VER_ID")) ?
                          StoreKitSecrets.PubKeys[PluginManager.GetParameter("PM_IAP_VER_ID")] : "123";

                // Example: a 300-byte reply splits into 44 bytes of JSON and a 256-byte signature
                // at the end.
                var length = data.Length - SIGNATURE_LENGTH;
                var buffer = data.Take(length).ToArray();
                var signature = data.Skip(length).ToArray();

                if (PMSecurityUtils.VerifyRSADataWithSHA256(buffer, signature, key))
                {
                    jsonDict = Json.DeserializeFromString<Dictionary<string, object>>(Encoding.UTF8.GetString(buffer));
                    // The salt is compared ordinally. A missing salt or a non-string value fails,
                    // and the caller then ignores the parsed dictionary.
                    return jsonDict.TryGetValue("salt", out var saltObj) && salt.Equals(saltObj as string, StringComparison.Ordinal);
                }
            }

            jsonDict = null;
            return false;
        }

        public sealed class ValidatePurchaseArgs
        {
            public ValidatePurchaseArgs(string token, IDictionary<string, object> jsonDict)
            {
                PurchaseToken = token;

                if (jsonDict == null)
                    return;

                // base_cost is read as "id:price". For "gems_100:4.99", BaseCost becomes "4.99". A
                // value with no colon leaves it null.
                var baseCostArray = (jsonDict.TryGetValue("base_cost", out var baseCost) ? baseCost as string ?? string.Empty : string.Empty).Split(':');
                BaseCost = baseCostArray.Length > 1 ? baseCostArray[1] : null;
                // Only a string value equal to "true", in any letter case, sets Sandboxed. Any
                // other value or type gives false.
                Sandboxed = (jsonDict.TryGetValue("sandbox", out var sandboxed) ? sandboxed as string ?? string.Empty : string.Empty).ToLower().Equals("true");
            }

            public string PurchaseToken { get; }
            public string BaseCost { get; }
            public bool Sandboxed { get; }
        }
    }
}
