using Svelto.DataStructures;
using UnityEngine;

internal sealed class CubeBoundsCalculator
{
    public Transform root;

    public GameObject boundsObject;

    public float radius;

    public float height;

    public float frontExtent;

    public float backExtent;

    public float sideExtent;

    public Vector3 center;

    public void ComputeBounds(FasterList<Cube> cubes)
    {
        Byte3 min = Byte3.MaxValue;
        Byte3 max = Byte3.MinValue;
        for (int i = 0; i < cubes.Count; i++)
        {
            min.x = (byte)Mathf.Min(cubes[i].dpz.x, min.x);
            max.x = (byte)Mathf.Max(cubes[i].dpz.x, max.x);
            min.y = (byte)Mathf.Min(cubes[i].dpz.y, min.y);
            max.y = (byte)Mathf.Max(cubes[i].dpz.y, max.y);
            min.z = (byte)Mathf.Min(cubes[i].dpz.z, min.z);
            max.z = (byte)Mathf.Max(cubes[i].dpz.z, max.z);
        }

        Vector3 size = CubeGeometry.ByteGridToWorld(max) - CubeGeometry.ByteGridToWorld(min);
        center = (CubeGeometry.ByteGridToWorld(min) + CubeGeometry.ByteGridToWorld(max)) * 0.5f;
        radius = Mathf.Max(size.x, size.z);
        height = size.y;
    }

    public void ComputeExtents(Cube origin, FasterList<Cube> cubes)
    {
        int top = 0;
        int bottom = 255;
        int back = 255;
        for (int i = 0; i < cubes.Count; i++)
        {
            if (cubes[i].dpz.y > top)
            {
                top = cubes[i].dpz.y;
            }

            if (cubes[i].dpz.y < bottom)
            {
                bottom = cubes[i].dpz.y;
            }

            if (cubes[i].dpz.z < back)
            {
                back = cubes[i].dpz.z;
            }

            for (int j = 0; j < cubes[i].dqa.Count; j++)
            {
                Byte3 point = cubes[i].dqa[j];
                if (point.y > top)
                {
                    top = point.y;
                }

                if (point.y < bottom)
                {
                    bottom = point.y;
                }

                if (point.z < back)
                {
                    back = point.z;
                }
            }
        }

        frontExtent = CubeGeometry.ScaleFloatToCell(top - origin.dpz.y);
        backExtent = CubeGeometry.ScaleFloatToCell(origin.dpz.y - bottom);
        sideExtent = CubeGeometry.ScaleFloatToCell(origin.dpz.z - back);
    }
}
