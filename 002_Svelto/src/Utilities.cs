/*
 * Reads an object back from a file written in the given format: XML through the XmlSerializer,
 * optionally GZip-compressed. (BZip and the binary format are read by nothing here.)
 */
using System.IO;
using System.IO.Compression;
using System.Xml.Serialization;
using Serialization;

internal static class Utilities
{
    public static T ReadObjectFromFile<T>(string path, SerializationType serialization, CompressionType compression)
    {
        using (Stream file = File.OpenRead(path))
        using (Stream stream = compression == CompressionType.GZip ? new GZipStream(file, CompressionMode.Decompress) : file)
        {
            return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
        }
    }
}
