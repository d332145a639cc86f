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

    private static float GetInverseCellSize()
    {
        return 1f / CubeGeometry.GetCellSize();
    }

    public static Int3 WorldToGrid(Vector3 position)
    {
        Vector3 vector3 = position * CubeGeometry.GetInverseCellSize();
        int num1 = Mathf.FloorToInt(vector3.x);
        int num2 = Mathf.FloorToInt(vector3.y);
        int num3 = Mathf.FloorToInt(vector3.z);
        return new Int3(num1, num2, num3);
    }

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

    public static Vector3 ByteToScaledVector(Byte3 grid)
    {
        Vector3 vector3 = new Vector3((float)grid.x * CubeGeometry.GetCellSize(), (float)grid.y * CubeGeometry.GetCellSize(), (float)grid.z * CubeGeometry.GetCellSize());
        return vector3;
    }

    public static Vector3 IntToScaledVector(Int3 grid)
    {
        Vector3 vector3 = new Vector3((float)grid.x * CubeGeometry.GetCellSize(), (float)grid.y * CubeGeometry.GetCellSize(), (float)grid.z * CubeGeometry.GetCellSize());
        return vector3;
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

    public static CubeFace DirectionToFace(Vector3 direction)
    {
        Vector3 vector3 = direction.normalized;
        float num1 = Vector3.Dot(vector3, Vector3.up);
        if ((double)num1 > 0.949999988079071)
            return CubeFace.Up;
        if ((double)num1 < -0.949999988079071)
            return CubeFace.Down;
        float num2 = Vector3.Dot(vector3, Vector3.forward);
        if ((double)num2 > 0.949999988079071)
            return CubeFace.Front;
        if ((double)num2 < -0.949999988079071)
            return CubeFace.Back;
        float num3 = Vector3.Dot(vector3, Vector3.right);
        if ((double)num3 > 0.949999988079071)
            return CubeFace.Right;
        if ((double)num3 < -0.949999988079071)
            return CubeFace.Left;
        throw new Exception(StringDecoder.GetString(-62457577));
    }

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

    public static Vector3 AverageCenter(Byte3[] bounds)
    {
        Vector3 minCorner = CubeGeometry.ByteGridToWorld(bounds[0]);
        Vector3 vector3 = CubeGeometry.ByteGridToWorld(bounds[1] + new Byte3((byte)1, (byte)1, (byte)1));
        Vector3 center = (vector3 + minCorner) * 0.5f;
        return center;
    }

    public static Vector3 BoundsCenter(out Vector3 min, FasterList<Transform> transforms)
    {
        Vector3[] bounds = CubeGeometry.TransformListBounds(transforms);
        min = bounds[0];
        Vector3 center = (bounds[0] + bounds[1] + Vector3.one)*0.5f;
        return center;
    }

    public static Vector3[] TransformArrayBounds(Transform[] transforms)
    {
        Vector3 zero1 = Vector3.zero;
        Vector3 zero2 = Vector3.zero;
        if (transforms.Length > 0)
            zero1 = zero2 = transforms[0].position;
        foreach (Transform transform in transforms)
        {
            for (int index1 = 0; index1 < 3; ++index1)
            {
                if ((double)transform.position[index1] < (double)zero1[index1])
                    zero1[index1] = transform.position[index1];
                if ((double)transform.position[index1] > (double)zero2[index1])
                    zero2[index1] = transform.position[index1];
            }
        }
        return new Vector3[2] { zero1, zero2 };
    }

    public static Vector3[] TransformListBounds(FasterList<Transform> transforms)
    {
        Vector3 zero1 = Vector3.zero;
        Vector3 zero2 = Vector3.zero;
        if (transforms.Count > 0)
            zero1 = zero2 = transforms[0].position;
        foreach (Transform transform in transforms)
        {
            for (int index1 = 0; index1 < 3; ++index1)
            {
                if ((double)transform.position[index1] < (double)zero1[index1])
                    zero1[index1] = transform.position[index1];
                if ((double)transform.position[index1] > (double)zero2[index1])
                    zero2[index1] = transform.position[index1];
            }
        }
        return new Vector3[] { zero1, zero2 };
    }

    public static Vector3[] CubeStateBounds(IEnumerable<Cube> cubes)
    {
        Byte3 byte3_1 = new Byte3((byte)byte.MaxValue, (byte)byte.MaxValue, (byte)byte.MaxValue);
        Byte3 byte3_2 = new Byte3((byte)0, (byte)0, (byte)0);
        foreach (Cube cube in cubes)
        {
            for (int index1 = 0; index1 < 3; ++index1)
            {
                if ((int)cube.Position[index1] < (int)byte3_1[index1])
                    byte3_1[index1] = cube.Position[index1];
                if ((int)cube.Position[index1] > (int)byte3_2[index1])
                    byte3_2[index1] = cube.Position[index1];
            }
        }
        return new Vector3[2] { CubeGeometry.ByteToScaledVector(byte3_1), CubeGeometry.ByteToScaledVector(byte3_2) };
    }

    public static Vector3[] CubeRecordBounds(IEnumerable<CubeOrientationState> states)
    {
        Byte3 byte3_1 = new Byte3((byte)byte.MaxValue, (byte)byte.MaxValue, (byte)byte.MaxValue);
        Byte3 byte3_2 = new Byte3((byte)0, (byte)0, (byte)0);
        foreach (CubeOrientationState state in states)
        {
            for (int index1 = 0; index1 < 3; ++index1)
            {
                if ((int)state.Position[index1] < (int)byte3_1[index1])
                    byte3_1[index1] = state.Position[index1];
                if ((int)state.Position[index1] > (int)byte3_2[index1])
                    byte3_2[index1] = state.Position[index1];
            }
        }
        return new Vector3[2] { CubeGeometry.ByteToScaledVector(byte3_1), CubeGeometry.ByteToScaledVector(byte3_2) };
    }

    public static int CompareTransformPositions(Transform first, Transform second)
    {
        Vector3 position1 = first.position;
        Vector3 position2 = second.position;
        for (int index = 0; index < 3; ++index)
        {
            if ((double)position1[index] < (double)position2[index])
                return -1;
            if ((double)position1[index] > (double)position2[index])
                return 1;
        }
        return 0;
    }

    public static int CompareComponentPositions<T>(T first, T second) where T : Component
    {
        Vector3 position1 = first.transform.position;
        Vector3 position2 = second.transform.position;
        for (int index = 0; index < 3; ++index)
        {
            if ((double)position1[index] < (double)position2[index])
                return -1;
            if ((double)position1[index] > (double)position2[index])
                return 1;
        }
        return 0;
    }

    public static int CompareRaycastDistance(RaycastHit first, RaycastHit second)
    {
        if ((double)first.distance < (double)second.distance)
            return -1;
        return (double)first.distance > (double)second.distance ? 1 : 0;
    }

    internal static Cube FindCubeStateAt(Byte3 grid, int machineId, ChunkRepository repository)
    {
        ChunkStorage storage = repository.GetChunkStorage(machineId);
        return storage.GetBlockAtIndex(grid).GetCube();
    }

    internal static Vector3 GetCubeWorldPosition(Byte3 grid, int machineId, ChunkRepository repository)
    {
        List<ChunkPart> parts = repository.GetParts(machineId);
        Transform transform = ((Component)parts[0].rigidbody).transform;
        return CubeGeometry.TransformGridPoint(transform, grid);
    }

    internal static Vector3 TransformGridPoint(Transform transform, Byte3 grid)
    {
        return transform.rotation * (CubeGeometry.ByteToScaledVector(grid) + CubeGeometry.ScaleToCell(Vector3.one * 0.5f)) + transform.position;
    }
}
