/*
 * Serializable pair of a name and a property GUID; data saved under the old field name guid still
 * loads.
 */
using System;
using UnityEngine.Serialization;

namespace Valtanix.Serialization.Json
{
    [Serializable]
    public struct GenericObjectNodeChild
    {
        public string name;
        [FormerlySerializedAs("guid")]
        public string propertyGuid;
    }
}
