using UnityEngine;

namespace Valtanix.Native
{
    /// <summary>
    /// A finished store purchase.
    /// </summary>
    public interface IPurchaseArgs
    {
        string ProductId { get; }
        IProductInfo ProductInfo { get; }
        string PurchaseToken { get; }
        bool Restored { get; }
        string BaseCost { get; }
        bool Sandboxed { get; }
    }

    public interface IProductInfo
    {
        string ProductId { get; }
        decimal PriceAmount { get; }
        string CurrencyCode { get; }
    }

    /// <summary>
    /// Native plugins call back into the game through a component on a game object of a known name.
    /// </summary>
    public static class NativeProxyUtility
    {
        public static T GetOrAddNativeProxy<T>(string gameObjectName) where T : MonoBehaviour, new()
        {
            var gameObject = GameObject.Find(gameObjectName) ?? new GameObject(gameObjectName);
            return gameObject.GetComponent<T>() ?? gameObject.AddComponent<T>();
        }

        public static void RemoveNativeProxy<T>(string gameObjectName) where T : MonoBehaviour
        {
            var gameObject = GameObject.Find(gameObjectName);
            if (gameObject != null)
            {
                Object.Destroy(gameObject.GetComponent<T>());
            }
        }
    }
}
