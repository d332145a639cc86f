/*
 * Helpers on the transform hierarchy: the root object of the robot (or other object) a transform
 * belongs to, the nearest rigidbody at or above a transform, the joint socket under a transform, a
 * transition object placed at a transform, the offset of a point from a line segment, and removals
 * from lists.
 */
using System.Collections.Generic;
using UnityEngine;

internal static class TransformUtility
{
    public static GameObject FindRootGameObject(Transform transform)
    {
        return transform.root.gameObject;
    }

    public static Rigidbody GetRigidbodyParent(Transform transform)
    {
        for (; transform != null; transform = transform.parent)
        {
            if (transform.rigidbody != null)
                return transform.rigidbody;
        }
        return null;
    }

    public static Transform GetJointSocket(Transform transform)
    {
        return transform != null ? transform.Find("JointSocket") : null;
    }

    public static GameObject CreateTransitionObject(Transform target)
    {
        GameObject transitionObject = new GameObject(target.name);
        transitionObject.transform.position = target.position;
        transitionObject.transform.rotation = target.rotation;
        return transitionObject;
    }

    public static Vector3 OffsetFromLine(Vector3 point, Vector3 lineStart, Vector3 lineEnd)
    {
        Vector3 line = lineEnd - lineStart;
        float t = line.sqrMagnitude > 0f ? Mathf.Clamp01(Vector3.Dot(point - lineStart, line) / line.sqrMagnitude) : 0f;
        return point - (lineStart + line * t);
    }

    public static void RemoveItemAt<T>(List<T> list, int index)
    {
        list.RemoveAt(index);
    }

    public static void SwapRemove<T>(List<T> list, int index)
    {
        list[index] = list[list.Count - 1];
        list.RemoveAt(list.Count - 1);
    }
}
