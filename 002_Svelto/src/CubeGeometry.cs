/*
 * Converts between world space and a cubic grid whose cells are 0.2 units wide. On top of that it
 * maps cube faces to unit directions and back, computes axis-aligned bounds of transforms or cube
 * records, provides comparators for sorting, and finds a cube or its world position in a machine's
 * chunk storage. Grid-to-world conversion comes in two forms. The *GridToWorld methods add half a
 * cell and return the cell centre, while the *ToScaledVector methods return the cell's minimum
 * corner. WorldToGrid floors, so it inverts the centre conversion for any point inside a cell.
 */
using Svelto.DataStructures;
using System;
using System.Collections.Generic;
using UnityEngine;

internal static class CubeGeometry
{
    private static float GetCellSize()
    {
        return 0.2f;
    }

    private static float GetHalfCellSize()
    {
        return 0.2f * 0.5f;
    }

    /// <summary>
    /// 1 / 0.2 = 5, so multiplying a world coordinate by this gives grid units.
    /// </summary>
    private static float GetInverseCellSize()
    {
        return 1f / CubeGeometry.GetCellSize();
    }

    /// <summary>
    /// Floors rather than rounds, so every point inside a cell maps to that cell, including
    /// negative ones. For example, x = -0.05 becomes -0.25 grid units and floors to cell -1, not 0.
    /// </summary>
    public static Int3 WorldToGrid(Vector3 position)
    {
        Vector3 scaled = position * CubeGeometry.GetInverseCellSize();
        int cellX = Mathf.FloorToInt(scaled.x);
        int cellY = Mathf.FloorToInt(scaled.y);
        int cellZ = Mathf.FloorToInt(scaled.z);
        return new Int3(cellX, cellY, cellZ);
    }

    /// <summary>
    /// Returns the cell centre as index * 0.2 + 0.1 on each axis. For example, Byte3 (2,0,1)
    /// becomes (0.5, 0.1, 0.3).
    /// </summary>
    public static Vector3 ByteGridToWorld(Byte3 grid)
    {
        return new Vector3((float)grid.x * CubeGeometry.GetCellSize() + CubeGeometry.GetHalfCellSize(), (float)grid.y * CubeGeometry.GetCellSize() + CubeGeometry.GetHalfCellSize(), (float)grid.z * CubeGeometry.GetCellSize() + CubeGeometry.GetHalfCellSize());
    }

    public static Vector3 IntGridToWorld(Int3 grid)
    {
        return new Vector3((float)grid.x * CubeGeometry.GetCellSize() + CubeGeometry.GetHalfCellSize(), (float)grid.y * CubeGeometry.GetCellSize() + CubeGeometry.GetHalfCellSize(), (float)grid.z * CubeGeometry.GetCellSize() + CubeGeometry.GetHalfCellSize());
    }

    public static Vector3 ScaleToCell(Vector3 value)
    {
        return value * CubeGeometry.GetCellSize();
    }

    /// <summary>
    /// Unlike ByteGridToWorld, there is no half-cell offset, so the result is the cell's minimum
    /// corner.
    /// </summary>
    public static Vector3 ByteToScaledVector(Byte3 grid)
    {
        return new Vector3((float)grid.x * CubeGeometry.GetCellSize(), (float)grid.y * CubeGeometry.GetCellSize(), (float)grid.z * CubeGeometry.GetCellSize());
    }

    public static Vector3 IntToScaledVector(Int3 grid)
    {
        return new Vector3((float)grid.x * CubeGeometry.GetCellSize(), (float)grid.y * CubeGeometry.GetCellSize(), (float)grid.z * CubeGeometry.GetCellSize());
    }

    public static float ScaleFloatToCell(float value)
    {
        return value * CubeGeometry.GetCellSize();
    }

    public static Vector3 ScaleToGrid(Vector3 value)
    {
        return value * CubeGeometry.GetInverseCellSize();
    }

    public static float ScaleFloatToGrid(float value)
    {
        return value * CubeGeometry.GetInverseCellSize();
    }

    /// <summary>
    /// Any value other than the six listed faces throws.
    /// </summary>
    public static Int3 FaceToDirection(CubeFace face)
    {
        switch (face)
        {
            case CubeFace.Up:
                return Int3.up;
            case CubeFace.Down:
                return Int3.down;
            case CubeFace.Front:
                return Int3.forward;
            case CubeFace.Back:
                return Int3.back;
            case CubeFace.Right:
                return Int3.right;
            case CubeFace.Left:
                return Int3.left;
            default:
                throw new Exception(StringDecoder.GetString(-62457478));
        }
    }

    /// <summary>
    /// Only directions within roughly 18 degrees of an axis match, meaning a dot product above
    /// 0.95. Axes are tested up/down first, then forward/back, then right/left. A diagonal such as
    /// (1,1,0) scores about 0.707 on two axes and throws, as does a zero vector, whose normalized
    /// form is zero.
    /// </summary>
    public static CubeFace DirectionToFace(Vector3 direction)
    {
        Vector3 normalized = direction.normalized;
        float upDot = Vector3.Dot(normalized, Vector3.up);
        if (upDot > 0.95f)
            return CubeFace.Up;
        if (upDot < -0.95f)
            return CubeFace.Down;
        float forwardDot = Vector3.Dot(normalized, Vector3.forward);
        if (forwardDot > 0.95f)
            return CubeFace.Front;
        if (forwardDot < -0.95f)
            return CubeFace.Back;
        float rightDot = Vector3.Dot(normalized, Vector3.right);
        if (rightDot > 0.95f)
            return CubeFace.Right;
        if (rightDot < -0.95f)
            return CubeFace.Left;
        throw new Exception(StringDecoder.GetString(-62457577));
    }

    /// <summary>
    /// Uses exact equality, so anything other than the six unit vectors throws, including zero or
    /// scaled vectors like (0,2,0).
    /// </summary>
    public static CubeFace DirectionIntToFace(Int3 direction)
    {
        if (direction == Int3.back)
            return CubeFace.Back;
        if (direction == Int3.forward)
            return CubeFace.Front;
        if (direction == Int3.left)
            return CubeFace.Left;
        if (direction == Int3.right)
            return CubeFace.Right;
        if (direction == Int3.up)
            return CubeFace.Up;
        if (direction == Int3.down)
            return CubeFace.Down;
        throw new Exception(StringDecoder.GetString(-62457577));
    }

    /// <summary>
    /// Expects bounds[0] as the minimum cell and bounds[1] as the maximum, and averages the centre
    /// of the minimum cell with the centre of the cell one step past the maximum. For min (0,0,0)
    /// and max (1,1,1), each axis averages 0.1 and 0.5, giving 0.3.
    /// </summary>
    public static Vector3 AverageCenter(Byte3[] bounds)
    {
        Vector3 minCorner = CubeGeometry.ByteGridToWorld(bounds[0]);
        Vector3 maxCorner = CubeGeometry.ByteGridToWorld(bounds[1] + new Byte3(1, 1, 1));
        Vector3 center = (maxCorner + minCorner) * 0.5f;
        return center;
    }

    /// <summary>
    /// Adds one unit to the sum of min and max before halving. For min (0,0,0) and max (2,2,2), the
    /// result is (1.5,1.5,1.5). The minimum corner is also returned through the out parameter.
    /// </summary>
    public static Vector3 BoundsCenter(out Vector3 min, FasterList<Transform> transforms)
    {
        Vector3[] bounds = CubeGeometry.TransformListBounds(transforms);
        min = bounds[0];
        Vector3 center = (bounds[0] + bounds[1] + Vector3.one)*0.5f;
        return center;
    }

    /// <summary>
    /// Seeding min and max with the first position makes the result a tight box rather than one
    /// stretched to the origin. An empty array returns two zero vectors. The result is always [min,
    /// max].
    /// </summary>
    public static Vector3[] TransformArrayBounds(Transform[] transforms)
    {
        Vector3 min = Vector3.zero;
        Vector3 max = Vector3.zero;
        if (transforms.Length > 0)
            min = max = transforms[0].position;
        foreach (Transform transform in transforms)
        {
            for (int axis = 0; axis < 3; ++axis)
            {
                if (transform.position[axis] < min[axis])
                    min[axis] = transform.position[axis];
                if (transform.position[axis] > max[axis])
                    max[axis] = transform.position[axis];
            }
        }
        return new Vector3[2] { min, max };
    }

    /// <summary>
    /// Same scan as TransformArrayBounds, over a FasterList.
    /// </summary>
    public static Vector3[] TransformListBounds(FasterList<Transform> transforms)
    {
        Vector3 min = Vector3.zero;
        Vector3 max = Vector3.zero;
        if (transforms.Count > 0)
            min = max = transforms[0].position;
        foreach (Transform transform in transforms)
        {
            for (int axis = 0; axis < 3; ++axis)
            {
                if (transform.position[axis] < min[axis])
                    min[axis] = transform.position[axis];
                if (transform.position[axis] > max[axis])
                    max[axis] = transform.position[axis];
            }
        }
        return new Vector3[] { min, max };
    }

    /// <summary>
    /// Min starts at 255 and max at 0, so the first cube sets both. With no cubes the result is min
    /// (51,51,51) and max (0,0,0), because 255 * 0.2 = 51. The results are minimum corners, not
    /// cell centres.
    /// </summary>
    public static Vector3[] CubeStateBounds(IEnumerable<Cube> cubes)
    {
        Byte3 min = new Byte3(byte.MaxValue, byte.MaxValue, byte.MaxValue);
        Byte3 max = new Byte3(0, 0, 0);
        foreach (Cube cube in cubes)
        {
            for (int axis = 0; axis < 3; ++axis)
            {
                if (cube.Position[axis] < min[axis])
                    min[axis] = cube.Position[axis];
                if (cube.Position[axis] > max[axis])
                    max[axis] = cube.Position[axis];
            }
        }
        return new Vector3[2] { CubeGeometry.ByteToScaledVector(min), CubeGeometry.ByteToScaledVector(max) };
    }

    /// <summary>
    /// Same scan as CubeStateBounds, over orientation records instead of cubes.
    /// </summary>
    public static Vector3[] CubeRecordBounds(IEnumerable<CubeOrientationState> states)
    {
        Byte3 min = new Byte3(byte.MaxValue, byte.MaxValue, byte.MaxValue);
        Byte3 max = new Byte3(0, 0, 0);
        foreach (CubeOrientationState state in states)
        {
            for (int axis = 0; axis < 3; ++axis)
            {
                if (state.Position[axis] < min[axis])
                    min[axis] = state.Position[axis];
                if (state.Position[axis] > max[axis])
                    max[axis] = state.Position[axis];
            }
        }
        return new Vector3[2] { CubeGeometry.ByteToScaledVector(min), CubeGeometry.ByteToScaledVector(max) };
    }

    /// <summary>
    /// Lexicographic order on x, then y, then z, usable as a sort comparison. Floats are compared
    /// exactly, so 0 means all three components are identical.
    /// </summary>
    public static int CompareTransformPositions(Transform first, Transform second)
    {
        Vector3 position1 = first.position;
        Vector3 position2 = second.position;
        for (int index = 0; index < 3; ++index)
        {
            if (position1[index] < position2[index])
                return -1;
            if (position1[index] > position2[index])
                return 1;
        }
        return 0;
    }

    /// <summary>
    /// Same ordering as CompareTransformPositions, reading each component's transform.
    /// </summary>
    public static int CompareComponentPositions<T>(T first, T second) where T : Component
    {
        Vector3 position1 = first.transform.position;
        Vector3 position2 = second.transform.position;
        for (int index = 0; index < 3; ++index)
        {
            if (position1[index] < position2[index])
                return -1;
            if (position1[index] > position2[index])
                return 1;
        }
        return 0;
    }

    /// <summary>
    /// Sorting with this puts the nearest hit first.
    /// </summary>
    public static int CompareRaycastDistance(RaycastHit first, RaycastHit second)
    {
        if (first.distance < second.distance)
            return -1;
        return first.distance > second.distance ? 1 : 0;
    }

    internal static Cube FindCubeStateAt(Byte3 grid, int machineId, ChunkRepository repository)
    {
        ChunkStorage storage = repository.GetChunkStorage(machineId);
        return storage.GetBlockAtIndex(grid).GetCube();
    }

    /// <summary>
    /// The first part's rigidbody transform serves as the machine's frame, so the machine needs at
    /// least one part.
    /// </summary>
    internal static Vector3 GetCubeWorldPosition(Byte3 grid, int machineId, ChunkRepository repository)
    {
        List<ChunkPart> parts = repository.GetParts(machineId);
        Transform transform = parts[0].rigidbody.transform;
        return CubeGeometry.TransformGridPoint(transform, grid);
    }

    /// <summary>
    /// Takes the cell's local centre (corner plus 0.1 per axis), rotates it by the transform's
    /// rotation, then adds the position. Transform scale is not applied.
    /// </summary>
    internal static Vector3 TransformGridPoint(Transform transform, Byte3 grid)
    {
        return transform.rotation * (CubeGeometry.ByteToScaledVector(grid) + CubeGeometry.ScaleToCell(Vector3.one * 0.5f)) + transform.position;
    }
}
