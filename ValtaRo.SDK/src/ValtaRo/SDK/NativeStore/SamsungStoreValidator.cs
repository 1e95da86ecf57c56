/*
 * Supplies the Samsung validation endpoint and request body to the shared validator, plus an
 * optional verify URL.
 */
namespace ValtaRo.SDK.NativeStore
{
    using PM.Utils;
    using Valtanix.Native;
    using Valtanix.Serialization.Json;
    using System.Collections.Generic;
    using System.Text;

    public class SamsungStoreValidator : AndroidNativeStoreValidator
    {
        protected override string GetServerUrl()
        => "https://iap-validation.example/iap/samsung/v1/";
        
        protected override byte[] GetPayload(IPurchaseArgs args, out string salt)
        {
            // Fresh 20-character salt for each request, which the signed reply must echo back.
            salt = PMUtils.RandomString(20);

            // Same fields as the Google Play body, but the keys are spelled productID, purchaseID
            // and configID. base_cost keeps the "id:price" form.
            var payload = new Dictionary<string, object>()
            {
                { "productID", args.ProductInfo.ProductId },
                { "purchaseID", args.PurchaseToken },
                { "configID", PluginManager.GetParameter("PM_IAP_VER_ID") },

                { "salt", salt },
                { "base_cost", $"{args.ProductInfo.ProductId}:{args.ProductInfo.PriceAmount}" },
                { "currency", args.ProductInfo.CurrencyCode },
                { "country", PluginManager.GetDeviceLocalization() }
            };

            // verifyURL is added only when the args are a SamsungPurchaseInfo with a non-empty
            // VerifyUrl. Any other args are sent without it.
            if (args is SamsungStoreService.SamsungPurchaseInfo samsungArgs &&
                !string.IsNullOrEmpty(samsungArgs.VerifyUrl))
                payload["verifyURL"] = samsungArgs.VerifyUrl;

            var json = Json.SerializeToString(payload);
            return Encoding.UTF8.GetBytes(json);
        }
    }
}
