using System;

namespace Valtanix.Serialization.Json
{
    /// <summary>
    /// One node of the list-based generic data that ILegacyGenericDataProvider serves.
    /// </summary>
    [Serializable]
    public class GenericObjectNode
    {
    }
}
