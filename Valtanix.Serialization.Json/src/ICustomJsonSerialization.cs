/*
 * Contract for types that write their own state into a PropertyTree and restore it from one.
 */
using Valtanix.Data;

namespace Valtanix.Serialization.Json
{
    public interface ICustomJsonSerialization
    {
        PropertyTree Serialize();
        void Deserialize(PropertyTree propertyTree);
    }
}
