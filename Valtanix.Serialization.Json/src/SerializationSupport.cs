/*
 * Three values naming a serialization route: Unity, CoreGeneric or None.
 */
namespace Valtanix.Serialization.Json
{
    public enum SerializationSupport
    {
        Unity,
        CoreGeneric,
        None,
    }
}
