using ValtaRo.SDK.NativeStore;

public class SamsungStoreProvider : AndroidNativeStoreProvider
{
    private const string PLIST_KEY_SAMSUNG_STORE_MODE = "SAMSUNG_STORE_MODE";
    private const string PLIST_VALUE_SAMSUNG_STORE_MODE_PRODUCTION = "PRODUCTION";

    /// <summary>
    /// Test mode is on unless the parameter says PRODUCTION. Equals is called on the constant, so a
    /// missing parameter means test mode instead of throwing.
    /// </summary>
    protected override bool TestMode => !PLIST_VALUE_SAMSUNG_STORE_MODE_PRODUCTION.Equals(PluginManager.GetLocalParameter(PLIST_KEY_SAMSUNG_STORE_MODE));
    /// <summary>
    /// {0} is filled in to form the product page link.
    /// </summary>
    protected override string StoreUrlTemplate => "samsungapps://ProductDetail/{0}";
}
