/*
 * Packs the floats, vectors and rotations of network payloads into 16-bit (or 8-bit) steps. Each
 * kind of value has its range: machine positions lie within 2048 units of the origin, machine
 * rotation angles within 360 degrees, fire-miss offsets within 100 units; a value outside is
 * clamped. A rotation keeps x, y and z of its unit quaternion (w made positive) and rebuilds w.
 */
using UnityEngine;

internal static class DataCompressor
{
    public enum CompressionType
    {
        MachinePosition,
        MachineRotation,
        FireMissRange
    }

    public struct V3Compressed
    {
        public short x;
        public short y;
        public short z;
    }

    public struct Q3Compressed
    {
        public short x;
        public short y;
        public short z;
    }

    static float Range(CompressionType type)
    {
        switch (type)
        {
            case CompressionType.MachinePosition:
                return 2048f;
            case CompressionType.MachineRotation:
                return 360f;
            default:
                return 100f;
        }
    }

    public static short CompressFloat(float value, CompressionType type)
    {
        return ToShort(value / Range(type));
    }

    public static float DecompressFloat(short value, CompressionType type)
    {
        return FromShort(value) * Range(type);
    }

    public static byte CompressFloatAsByte(float value, CompressionType type)
    {
        float unit = Mathf.Clamp(value / Range(type), -1f, 1f);
        return (byte)Mathf.RoundToInt((unit + 1f) * 127.5f);
    }

    public static float DecompressFloatAsByte(byte value, CompressionType type)
    {
        return (value / 127.5f - 1f) * Range(type);
    }

    public static V3Compressed CompressVector3(Vector3 value, CompressionType type)
    {
        V3Compressed compressed = new V3Compressed();
        compressed.x = CompressFloat(value.x, type);
        compressed.y = CompressFloat(value.y, type);
        compressed.z = CompressFloat(value.z, type);
        return compressed;
    }

    public static Vector3 DecompressVector3(V3Compressed value, CompressionType type)
    {
        return new Vector3(DecompressFloat(value.x, type), DecompressFloat(value.y, type), DecompressFloat(value.z, type));
    }

    public static Q3Compressed CompressQuaternion(Quaternion value, CompressionType type)
    {
        float length = Mathf.Sqrt(value.x * value.x + value.y * value.y + value.z * value.z + value.w * value.w);
        float sign = value.w < 0f ? -1f : 1f;
        float scale = length > 0f ? sign / length : 0f;
        Q3Compressed compressed = new Q3Compressed();
        compressed.x = ToShort(value.x * scale);
        compressed.y = ToShort(value.y * scale);
        compressed.z = ToShort(value.z * scale);
        return compressed;
    }

    public static Quaternion DecompressQuaternion(Q3Compressed value, CompressionType type)
    {
        float x = FromShort(value.x);
        float y = FromShort(value.y);
        float z = FromShort(value.z);
        float w = Mathf.Sqrt(Mathf.Max(0f, 1f - x * x - y * y - z * z));
        return new Quaternion(x, y, z, w);
    }

    static short ToShort(float unit)
    {
        return (short)Mathf.RoundToInt(Mathf.Clamp(unit, -1f, 1f) * short.MaxValue);
    }

    static float FromShort(short value)
    {
        return (float)value / short.MaxValue;
    }
}
