/*
 * Measures a set of cubes on their byte grid and writes the results to public fields for callers
 * to read after the call. ComputeBounds derives a world-space center, horizontal span and height.
 * ComputeExtents derives how far cells reach from an origin cube.
 */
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
        // Starting min at the largest Byte3 and max at the smallest lets the first cube replace
        // both.
        Byte3 min = Byte3.MaxValue;
        Byte3 max = Byte3.MinValue;
        for (int i = 0; i < cubes.Count; i++)
        {
            min.x = (byte)Mathf.Min(cubes[i].Position.x, min.x);
            max.x = (byte)Mathf.Max(cubes[i].Position.x, max.x);
            min.y = (byte)Mathf.Min(cubes[i].Position.y, min.y);
            max.y = (byte)Mathf.Max(cubes[i].Position.y, max.y);
            min.z = (byte)Mathf.Min(cubes[i].Position.z, min.z);
            max.z = (byte)Mathf.Max(cubes[i].Position.z, max.z);
        }

        Vector3 size = CubeGeometry.ByteGridToWorld(max) - CubeGeometry.ByteGridToWorld(min);
        center = (CubeGeometry.ByteGridToWorld(min) + CubeGeometry.ByteGridToWorld(max)) * 0.5f;
        // radius is the larger full x or z span, not half of it. For example, spans of 4 and 6
        // give 6.
        radius = Mathf.Max(size.x, size.z);
        height = size.y;
    }

    public void ComputeExtents(Cube origin, FasterList<Cube> cubes)
    {
        // The start values 0 and 255 sit at the ends of the byte range, so any cell position
        // replaces them.
        int top = 0;
        int bottom = 255;
        int back = 255;
        for (int i = 0; i < cubes.Count; i++)
        {
            if (cubes[i].Position.y > top)
            {
                top = cubes[i].Position.y;
            }

            if (cubes[i].Position.y < bottom)
            {
                bottom = cubes[i].Position.y;
            }

            if (cubes[i].Position.z < back)
            {
                back = cubes[i].Position.z;
            }

            // Every cell in a cube's Positions list counts as well as its own Position, so
            // multi-cell cubes widen the extents.
            for (int j = 0; j < cubes[i].Positions.Count; j++)
            {
                Byte3 point = cubes[i].Positions[j];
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

        // The differences are in grid cells before scaling. For example, origin y 10 with top 14
        // and bottom 7 gives 4 and 3 cells.
        frontExtent = CubeGeometry.ScaleFloatToCell(top - origin.Position.y);
        backExtent = CubeGeometry.ScaleFloatToCell(origin.Position.y - bottom);
        sideExtent = CubeGeometry.ScaleFloatToCell(origin.Position.z - back);
    }
}
