/*
 * Contract exposing generic data as a PropertyTree, with path-based lookups plus the MarkDirty and
 * UpdateIfDirty hooks.
 */
using Valtanix.Data;

namespace Valtanix.Serialization.Json
{
    public interface IGenericDataProvider
    {
        PropertyTree GenericData { get; }

        void MarkDirty();
        void UpdateIfDirty();

        PropertyTree GetGenericData(string path);
        PropertyTree GetOrCreateGenericData(string path);
    }
}
