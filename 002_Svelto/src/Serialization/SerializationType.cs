/*
 * Serialization format: XML is 0 and the default value, and Binary is 1.
 */
namespace Serialization {
    public enum SerializationType {
        
        XML,
        Binary,
    }
}
