using UnityEngine;

namespace Valtanix.Config
{
    /// <summary>
    /// One section of the config document, stored under Key.
    /// </summary>
    public abstract class ConfigNode : ScriptableObject
    {
        public abstract string Key { get; }

        public abstract bool SupportsGoogleSheets { get; }
    }
}
