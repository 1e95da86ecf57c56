using System.Collections.Generic;

namespace Valtanix.Data
{
    /// <summary>
    /// Named values, each a plain value, a list or a nested PropertyTree. Keys keep the order they
    /// were added in.
    /// </summary>
    public class PropertyTree
    {
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public IEnumerable<KeyValuePair<string, object>> Properties
        {
            get { return properties; }
        }

        public void AddProperty(string key, object value)
        {
            properties[key] = value;
        }

        public bool ContainsPropertyKey(string key)
        {
            return properties.ContainsKey(key);
        }

        public object GetProperty(string key)
        {
            object value;
            return properties.TryGetValue(key, out value) ? value : null;
        }

        /// <summary>
        /// Follows a slash-separated path of nested trees, e.g. "config/parameters"; null when any
        /// step is absent or is not a tree.
        /// </summary>
        public PropertyTree GetPropertyTree(string path)
        {
            PropertyTree tree = this;
            foreach (var key in path.Split('/'))
            {
                tree = tree.GetProperty(key) as PropertyTree;
                if (tree == null)
                {
                    return null;
                }
            }
            return tree;
        }
    }
}
