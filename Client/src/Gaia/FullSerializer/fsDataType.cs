/*
 * Kinds of value a serialized data node can hold, including null.
 */
namespace Gaia.FullSerializer 
{
    public enum fsDataType 
    {
        Array,
        Object,
        Double,
        Int64,
        UInt64,
        Boolean,
        String,
        Null,
    }
}
