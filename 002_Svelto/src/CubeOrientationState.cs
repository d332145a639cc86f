/*
 * Per-cube record of id, grid position, facing, lock flag and version, plus a static table of 24
 * rotation quaternions. FindOrientationIndex and GetOrientation convert between rotations and
 * table indices. SnapToNearestOrientation rounds any rotation to the closest table entry.
 */
using System;
using UnityEngine;

internal sealed class CubeOrientationState {
    public uint Id;
    public Byte3 Position;
    public byte Facing;
    public bool IsLocked;
    public uint Version;
    public static Quaternion[] Orientations;
    public CubeOrientationState() {
    }
    /// <summary>
    /// Copies every field of other, which must not be null.
    /// </summary>
    public CubeOrientationState(CubeOrientationState other) {
        Id = other.Id;
        Position = other.Position;
        Facing = other.Facing;
        IsLocked = other.IsLocked;
        Version = other.Version;
    }
    static CubeOrientationState() {
        // Entry 0 is the identity and entry 1 is a 90 degree turn about z.
        Orientations = new Quaternion[] { new Quaternion(0f, 0f, 0f, 1f), new Quaternion(0f, 0f, 0.7071068f, 0.7071068f), new Quaternion(0f, 0f, 1f, 0f), new Quaternion(0f, 0f, 0.7071068f, -0.7071068f), new Quaternion(0f, 0.7071068f, 0f, 0.7071068f), new Quaternion(0.5f, 0.5f, 0.5f, 0.5f), new Quaternion(-0.5f, -0.5f, -0.5f, 0.5f), new Quaternion(0.5f, -0.5f, 0.5f, -0.5f), new Quaternion(0.5f, 0.5f, -0.5f, -0.5f), new Quaternion(0.5f, -0.5f, -0.5f, 0.5f), new Quaternion(0.5f, -0.5f, 0.5f, 0.5f), new Quaternion(-0.5f, -0.5f, 0.5f, -0.5f), new Quaternion(0.5f, -0.5f, -0.5f, -0.5f), new Quaternion(0.7071068f, 0f, 0.7071068f, 0f), new Quaternion(0f, 1f, 0f, 0f), new Quaternion(0.7071068f, 0.7071068f, 0f, 0f), new Quaternion(1f, 0f, 0f, 0f), new Quaternion(0.7071068f, -0.7071068f, 0f, 0f), new Quaternion(0f, 0.7071068f, 0f, -0.7071068f), new Quaternion(0.7071068f, 0f, -0.7071068f, 0f), new Quaternion(0.7071068f, 0f, 0f, 0.7071068f), new Quaternion(0f, -0.7071068f, 0.7071068f, 0f), new Quaternion(0.7071068f, 0f, 0f, -0.7071068f), new Quaternion(0f, -0.7071068f, -0.7071068f, 0f) };
    }
    public static int FindOrientationIndex(Quaternion rotation) {
        int index = 0;
        Quaternion[] array = Orientations;
        foreach (Quaternion orientation in array) {
            float angle = Quaternion.Angle(orientation, rotation);
            // Quaternion.Angle is in degrees, so only a match within 0.1 degree counts and the
            // first such entry wins. The result -1 means no entry is that close; a 45 degree turn
            // about z, for example, gives -1.
            if (angle < 0.1) {
                return index;
            }
            index++;
        }
        return -1;
    }
    public static Quaternion GetOrientation(int index) {
        Quaternion result;
        result = default(Quaternion);
        // Out-of-range indices log an exception and fall back to identity rather than throwing.
        if (index < 0 || index >= 24) {
            Debug.LogException(new Exception(StringDecoder.GetString(-62499987)));
            return Quaternion.identity;
        }
        result = Orientations[index];
        return result;
    }
    public static Quaternion SnapToNearestOrientation(Quaternion rotation) {
        Quaternion orthogonalRotation = rotation;
        // Starts above any possible angle (at most 180 degrees), so the first entry always
        // replaces it and some table entry is always returned; ties keep the earlier entry.
        // Example: an 80 degree turn about z is 10 degrees from entry 1 and 80 from identity, so
        // entry 1 is returned.
        float orthogonalRotationAngle = 50000f;
        Quaternion[] array = Orientations;
        foreach (Quaternion block3dOrientation in array) {
            float angle = Quaternion.Angle(block3dOrientation, rotation);
            if (angle < orthogonalRotationAngle) {
                orthogonalRotationAngle = angle;
                orthogonalRotation = block3dOrientation;
            }
        }
        return orthogonalRotation;
    }
}
