/*
 * Provides bases for an Android store bridge. A service owns a Java object created by class name,
 * and a MonoBehaviour component holds a link back to its service. Purchase records are built from
 * fields read off Java purchase objects. The callback game object's name is the concrete service's
 * class name, so each service type gets its own object. Provider subclasses supply a URL template
 * and a test flag, and the store page opens with the app id formatted into that template.
 */
namespace ValtaRo.SDK.NativeStore
{
    using Valtanix.Native;
    using UnityEngine;

    /// <summary>
    /// A store reached through a Java object; the Java side calls back through the proxy component
    /// on the game object named gameObjectName.
    /// </summary>
    public abstract class AndroidNativeStoreService
    {
        protected AndroidJavaObject javaObject;
        protected AndroidNativeStoreComponent component;

        protected string gameObjectName
        => GetType().Name;

        public virtual void Initialize()
        { }

        /// <summary>
        /// Only clears the two references; no Java or Unity call is made here.
        /// </summary>
        public virtual void Deinitialize()
        {
            javaObject = null;
            component = null;
        }

        protected void CreateJavaObject(string className)
        => javaObject = new AndroidJavaObject(className);
    }

    public abstract class AndroidNativeStoreComponent : MonoBehaviour
    {
        public AndroidNativeStoreService Service { get; set; }
    }

    /// <summary>
    /// The validator type must be an AndroidNativeStoreValidator with a public parameterless
    /// constructor; the class adds no members of its own.
    /// </summary>
    public abstract class AndroidNativeStoreComponent<TValidator, TPurchaseInfo> : AndroidNativeStoreComponent
        where TValidator : AndroidNativeStoreValidator, new()
        where TPurchaseInfo : AndroidPurchaseInfo
    { }

    public class ConsumeArgs
    {
        public string ProductId { get; set; }
        public string PurchaseToken { get; set; }
    }

    public class AndroidProductInfo : IProductInfo
    {
        public AndroidProductInfo(string productId, decimal priceAmount, string currencyCode)
        {
            ProductId = productId;
            PriceAmount = priceAmount;
            CurrencyCode = currencyCode;
        }

        public string ProductId { get; }
        public decimal PriceAmount { get; }
        public string CurrencyCode { get; }
    }

    public abstract class AndroidPurchaseInfo : IPurchaseArgs
    {
        protected AndroidPurchaseInfo(AndroidNativeStoreService service, string productId)
        {
            Service = service;
            ProductId = productId;
            // Without a Java object, the price is 0 and the currency is null.
            ProductInfo = new AndroidProductInfo(productId, 0m, null);
        }

        /// <summary>
        /// Reads the Java purchase object's fields. Java has no decimal, so the price comes as a
        /// double.
        /// </summary>
        protected AndroidPurchaseInfo(AndroidNativeStoreService service, AndroidJavaObject javaObject)
        {
            Service = service;
            ProductId = javaObject.Get<string>("productId");
            PurchaseToken = javaObject.Get<string>("purchaseToken");
            Restored = javaObject.Get<bool>("restored");
            // A priceAmount that is NaN, infinite or outside decimal's range makes this cast throw
            // OverflowException.
            ProductInfo = new AndroidProductInfo(ProductId, (decimal)javaObject.Get<double>("priceAmount"), javaObject.Get<string>("currencyCode"));
        }

        internal AndroidPurchaseInfo(AndroidNativeStoreService service, ConsumeArgs args) : this(service, args.ProductId)
        => PurchaseToken = args.PurchaseToken;

        public AndroidNativeStoreService Service { get; }
        public string ProductId { get; }
        public IProductInfo ProductInfo { get; }
        public string PurchaseToken { get; }
        public bool Restored { get; }
        public string BaseCost { get; }
        public bool Sandboxed { get; }
    }

    /// <summary>
    /// A store app's link to an app's page, and whether the store runs in test mode.
    /// </summary>
    public abstract class AndroidNativeStoreProvider
    {
        protected abstract bool TestMode { get; }
        protected abstract string StoreUrlTemplate { get; }

        public bool IsTestMode
        => TestMode;

        public void OpenApplicationStorePage(string appId)
        => Application.OpenURL(string.Format(StoreUrlTemplate, appId));
    }
}
