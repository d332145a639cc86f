/*
 * A cell index in a machine's build grid: three bytes, one per axis. Sums wrap within a byte, so
 * adding a Byte3 made from a negative offset steps back (255 adds as -1). GridKey packs the index
 * as x | y << 8 | z << 16, the hash code is that key, and KeyGrid unpacks a key or hash code.
 */
using UnityEngine;

public struct Byte3
{
    public byte x;
    public byte y;
    public byte z;

    public Byte3(byte x, byte y, byte z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    /// <summary>
    /// Rounds each component; a negative one wraps (-1 becomes 255), as a step back in a sum.
    /// </summary>
    public Byte3(Vector3 value)
    {
        x = (byte)Mathf.RoundToInt(value.x);
        y = (byte)Mathf.RoundToInt(value.y);
        z = (byte)Mathf.RoundToInt(value.z);
    }

    public Byte3(Int3 value)
    {
        x = (byte)value.x;
        y = (byte)value.y;
        z = (byte)value.z;
    }

    public static Byte3 zero { get { return new Byte3(0, 0, 0); } }

    public static Byte3 MinValue { get { return new Byte3(byte.MinValue, byte.MinValue, byte.MinValue); } }

    public static Byte3 MaxValue { get { return new Byte3(byte.MaxValue, byte.MaxValue, byte.MaxValue); } }

    public byte this[int axis]
    {
        get
        {
            switch (axis)
            {
                case 0: return x;
                case 1: return y;
                case 2: return z;
                default: throw new System.IndexOutOfRangeException();
            }
        }
        set
        {
            switch (axis)
            {
                case 0: x = value; break;
                case 1: y = value; break;
                case 2: z = value; break;
                default: throw new System.IndexOutOfRangeException();
            }
        }
    }

    public uint GridKey()
    {
        return (uint)(x | y << 8 | z << 16);
    }

    public static Byte3 KeyGrid(uint key)
    {
        return new Byte3((byte)key, (byte)(key >> 8), (byte)(key >> 16));
    }

    public static Byte3 KeyGrid(int key)
    {
        return KeyGrid((uint)key);
    }

    public static Byte3 operator +(Byte3 a, Byte3 b)
    {
        return new Byte3((byte)(a.x + b.x), (byte)(a.y + b.y), (byte)(a.z + b.z));
    }

    public static Int3 operator +(Byte3 a, Int3 b)
    {
        return new Int3(a.x + b.x, a.y + b.y, a.z + b.z);
    }

    public static bool operator ==(Byte3 a, Byte3 b)
    {
        return a.x == b.x && a.y == b.y && a.z == b.z;
    }

    public static bool operator !=(Byte3 a, Byte3 b)
    {
        return !(a == b);
    }

    public static explicit operator Byte3(Int3 value)
    {
        return new Byte3(value);
    }

    public override bool Equals(object obj)
    {
        return obj is Byte3 && (Byte3)obj == this;
    }

    public override int GetHashCode()
    {
        return (int)GridKey();
    }

    public override string ToString()
    {
        return "(" + x + ", " + y + ", " + z + ")";
    }
}
