/*
 * Contract exposing generic object nodes as two lists, RootGenericObjects and GenericObjects.
 */
using System.Collections.Generic;

namespace Valtanix.Serialization.Json
{
    public interface ILegacyGenericDataProvider
    {
        List<GenericObjectNode> RootGenericObjects { get; }

        List<GenericObjectNode> GenericObjects { get; }
    }
}
