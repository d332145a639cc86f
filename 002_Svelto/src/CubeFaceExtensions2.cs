/*
 * Answers whether a cube face can be selected, occludes, or accepts placement, using per-face
 * flags stored on PersistentCubeData. The normal-based helpers rotate the cube's up, forward and
 * right axes and compare each with a plane normal. IsPlacementFace reads the components of the
 * given vector directly, with no rotation.
 */
using UnityEngine;

static class CubeFaceExtensions2
{
    /// <summary>
    /// For unit vectors, a dot product above 0.95 means an angle under about 18 degrees, so a
    /// normal must lie nearly along one axis to match a face.
    /// </summary>
    static float _THRESHOLD = 0.95f;

    public static bool IsSelectableFace(this PersistentCubeData data, CubeFace face)
    {
        switch(face)
        {
            case CubeFace.Back:
                return data.selectableFaces.back;
            case CubeFace.Front:
                return data.selectableFaces.front;
            case CubeFace.Up:
                return data.selectableFaces.up;
            case CubeFace.Down:
                return data.selectableFaces.down;
            case CubeFace.Left:
                return data.selectableFaces.left;
            // Any face not listed above, including Right, falls through to the right flag.
            default:
                return data.selectableFaces.right;
        }
    }

    public static bool IsOccludingFace(this PersistentCubeData data, CubeFace face)
    {
        switch (face)
        {
            case CubeFace.Back:
                return data.occludingFaces.back;
            case CubeFace.Front:
                return data.occludingFaces.front;
            case CubeFace.Up:
                return data.occludingFaces.up;
            case CubeFace.Down:
                return data.occludingFaces.down;
            case CubeFace.Left:
                return data.occludingFaces.left;
            case CubeFace.Right:
                return data.occludingFaces.right;
        }

        // A face value outside the six cases reads as not occluding.
        return false;
    }

    public static bool IsOccludingNormal(this PersistentCubeData data, Quaternion rotation, Vector3 plane)
    {
        // Axes are tested in the order up, forward, right, and the first within the threshold
        // decides. A normal between axes, such as (0.707, 0.707, 0) against up, gives 0.707,
        // matches nothing and returns false.
        float dot = Vector3.Dot(rotation * Vector3.up, plane);

        if (dot > _THRESHOLD)
            return data.IsOccludingFace(CubeFace.Up);
        if (dot < -_THRESHOLD)
            return data.IsOccludingFace(CubeFace.Down);

        dot = Vector3.Dot(rotation * Vector3.forward, plane);

        if (dot > _THRESHOLD)
            return data.IsOccludingFace(CubeFace.Front);
        if (dot < -_THRESHOLD)
            return data.IsOccludingFace(CubeFace.Back);

        dot = Vector3.Dot(rotation * Vector3.right, plane);

        if (dot > _THRESHOLD)
            return data.IsOccludingFace(CubeFace.Right);
        if (dot < -_THRESHOLD)
            return data.IsOccludingFace(CubeFace.Left);

        return false;
    }

    public static bool IsSelectableNormal(this PersistentCubeData data, Quaternion rotation, Vector3 plane)
    {
        // Uses the same axis order and threshold as IsOccludingNormal, but reads the selectable
        // flags.
        float dot = Vector3.Dot(rotation * Vector3.up, plane);

        if (dot > _THRESHOLD)
            return data.IsSelectableFace(CubeFace.Up);
        if (dot < -_THRESHOLD)
            return data.IsSelectableFace(CubeFace.Down);

        dot = Vector3.Dot(rotation * Vector3.forward, plane);

        if (dot > _THRESHOLD)
            return data.IsSelectableFace(CubeFace.Front);
        if (dot < -_THRESHOLD)
            return data.IsSelectableFace(CubeFace.Back);

        dot = Vector3.Dot(rotation * Vector3.right, plane);

        if (dot > _THRESHOLD)
            return data.IsSelectableFace(CubeFace.Right);
        if (dot < -_THRESHOLD)
            return data.IsSelectableFace(CubeFace.Left);

        return false;
    }

    public static bool IsPlacementFace(this PersistentCubeData data, Vector3 planeIntersection)
    {
        // Components are checked x, then y, then z, so at a corner such as (1, 1, 0) the x test
        // wins and the right flag is returned. A vector with every component inside ±0.95 returns
        // false.
        if (planeIntersection.x >= _THRESHOLD)
            return data.placementFaces.right;
        if (planeIntersection.x <= -_THRESHOLD)
            return data.placementFaces.left;

        if (planeIntersection.y >= _THRESHOLD)
            return data.placementFaces.up;
        if (planeIntersection.y <= -_THRESHOLD)
            return data.placementFaces.down;

        if (planeIntersection.z >= _THRESHOLD)
            return data.placementFaces.front;
        if (planeIntersection.z <= -_THRESHOLD)
            return data.placementFaces.back;

        return false;
    }
}
