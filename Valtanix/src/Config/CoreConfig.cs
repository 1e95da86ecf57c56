using Valtanix.Data;
using Valtanix.Serialization.Json;

namespace Valtanix.Config
{
    /// <summary>
    /// The config document: a JSON object whose top-level keys are the config nodes' keys.
    /// </summary>
    public class CoreConfig
    {
        private readonly PropertyTree document;

        public CoreConfig(string json)
        {
            document = Json.DeserializeFromString<PropertyTree>(json) ?? new PropertyTree();
        }

        public PropertyTree GetPropertyTree(string key)
        {
            return document.GetPropertyTree(key);
        }

        /// <summary>
        /// A new T read from the tree under key, or null when the key is absent.
        /// </summary>
        public T GetDeserializedPropertyTree<T>(string key) where T : class
        {
            var propertyTree = GetPropertyTree(key);
            if (propertyTree == null)
            {
                return null;
            }
            return Json.DeserializeFromString<T>(Json.SerializeToString(propertyTree));
        }
    }
}
