/*
 * Samsung store service. It declares a component that ties SamsungStoreValidator to
 * SamsungPurchaseInfo. Purchase info built from a Java object also carries the verify URL read
 * from it.
 */
namespace ValtaRo.SDK.NativeStore
{
    using Valtanix;
    using Valtanix.Native;
    using UnityEngine;

    [RequiredServices]
    public class SamsungStoreService : AndroidNativeStoreService
    {
        public override void Initialize()
        {
        }

        public override void Deinitialize()
        {
        }

        private class SamsungStoreComponent : AndroidNativeStoreComponent<SamsungStoreValidator, SamsungPurchaseInfo>
        {
        }

        public class SamsungPurchaseInfo : AndroidPurchaseInfo
        {
            /// <summary>
            /// Only the Java-object constructor sets this. The other two leave it null, and the
            /// validator sends it only when it is non-empty.
            /// </summary>
            public string VerifyUrl;

            public SamsungPurchaseInfo(SamsungStoreService service,
                                        string productId) : base(service, productId)
            { }

            public SamsungPurchaseInfo(SamsungStoreService service,
                                        AndroidJavaObject javaObject) : base(service, javaObject)
                => VerifyUrl = javaObject.Get<string>("verifyUrl");

            internal SamsungPurchaseInfo(SamsungStoreService service,
                                          ConsumeArgs args) : base(service, args)
            { }
        }

        private enum OperationMode : int
        {
            TestFailure = -1,
            Production = 0,
            Test = 1
        }
    }
}
