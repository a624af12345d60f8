/*
 * Per-storage-type serialization hooks; the two taking data by ref may modify or replace it.
 */
namespace Gaia.FullSerializer {
    public interface fsISerializationCallbacks {
        void OnBeforeSerialize(System.Type storageType);
        void OnAfterSerialize(System.Type storageType, ref fsData data);
        
        void OnBeforeDeserialize(System.Type storageType, ref fsData data);
        void OnAfterDeserialize(System.Type storageType);
    }
}
