using ValtaRo.SDK.NativeStore;

public class GooglePlayStoreProvider : AndroidNativeStoreProvider
{
    /// <summary>
    /// Never test mode for this store.
    /// </summary>
    protected override bool TestMode => false;
    /// <summary>
    /// {0} is filled in to form the market details link.
    /// </summary>
    protected override string StoreUrlTemplate => "market://details?id={0}";
}
