/*
 * A signed grid position or step: three ints, for positions that may fall outside a Byte3 grid
 * (a shifted robot, a ray walking cells) and for the six unit directions of the cube faces.
 */
using UnityEngine;

public struct Int3
{
    public int x;
    public int y;
    public int z;

    public Int3(int x, int y, int z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public static Int3 one { get { return new Int3(1, 1, 1); } }
    public static Int3 up { get { return new Int3(0, 1, 0); } }
    public static Int3 down { get { return new Int3(0, -1, 0); } }
    public static Int3 forward { get { return new Int3(0, 0, 1); } }
    public static Int3 back { get { return new Int3(0, 0, -1); } }
    public static Int3 right { get { return new Int3(1, 0, 0); } }
    public static Int3 left { get { return new Int3(-1, 0, 0); } }

    public Vector3 ToVector3()
    {
        return new Vector3(x, y, z);
    }

    public static Int3 operator +(Int3 a, Int3 b)
    {
        return new Int3(a.x + b.x, a.y + b.y, a.z + b.z);
    }

    public static Int3 operator -(Int3 a, Int3 b)
    {
        return new Int3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    public static Int3 operator -(Int3 a)
    {
        return new Int3(-a.x, -a.y, -a.z);
    }

    public static bool operator ==(Int3 a, Int3 b)
    {
        return a.x == b.x && a.y == b.y && a.z == b.z;
    }

    public static bool operator !=(Int3 a, Int3 b)
    {
        return !(a == b);
    }

    public override bool Equals(object obj)
    {
        return obj is Int3 && (Int3)obj == this;
    }

    public override int GetHashCode()
    {
        return x ^ y << 10 ^ z << 20;
    }

    public override string ToString()
    {
        return "(" + x + ", " + y + ", " + z + ")";
    }
}
