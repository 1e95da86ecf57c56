/*
 * Google Play store service. Initialize creates the Java-side store object, attaches a native
 * proxy component to the named game object and points it back to this service, then calls
 * initialize on the Java object. Deinitialize removes that proxy. The component ties the Google
 * Play validator to its purchase info type.
 */
namespace ValtaRo.SDK.NativeStore
{
    using Valtanix;
    using Valtanix.Native;
    using UnityEngine;

    [RequiredServices]
    public class GooglePlayStoreService : AndroidNativeStoreService
    {
        public override void Initialize()
        {
            base.Initialize();

            CreateJavaObject("com.valtaro.sdk.googleplaystore.GooglePlayNativeStore");

            component = NativeProxyUtility.GetOrAddNativeProxy<GooglePlayStoreComponent>(gameObjectName);
            component.Service = this;

            // The Java object is initialized only after the proxy already holds this service.
            javaObject.Call("initialize");
        }

        public override void Deinitialize()
        {
            base.Deinitialize();

            NativeProxyUtility.RemoveNativeProxy<GooglePlayStoreComponent>(gameObjectName);
        }

        private class GooglePlayStoreComponent : AndroidNativeStoreComponent<GooglePlayStoreValidator, GooglePlayPurchaseInfo>
        {
        }

        /// <summary>
        /// Each constructor forwards to the matching base constructor: one builds from a product
        /// id, one from a Java purchase object, one from consume arguments.
        /// </summary>
        public class GooglePlayPurchaseInfo : AndroidPurchaseInfo
        {
            public GooglePlayPurchaseInfo(GooglePlayStoreService service,
                                          string productId) : base(service, productId)
            { }

            public GooglePlayPurchaseInfo(GooglePlayStoreService service,
                                          AndroidJavaObject javaObject) : base(service, javaObject)
            { }

            internal GooglePlayPurchaseInfo(GooglePlayStoreService service,
                                            ConsumeArgs args) : base(service, args)
            { }
        }
    }
}
