/*
 * Compression choices BZip, GZip or None; BZip is 0 and is the default value.
 */
namespace Serialization {
    public enum CompressionType {
        
        BZip,
        GZip,
        None,
    }
}
