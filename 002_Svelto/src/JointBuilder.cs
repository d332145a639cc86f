/*
 * Joins a built robot's jointed cubes to it: every joint of a cube that is not connected yet is
 * connected to the robot's body (the nearest rigidbody at or above the driving seat).
 */
using Svelto.DataStructures;
using UnityEngine;

internal static class JointBuilder
{
    public static void Build(Transform drivingSeat, FasterList<TransformCubePair> cubePairs, Transform root)
    {
        if (drivingSeat == null)
            return;
        Rigidbody body = TransformUtility.GetRigidbodyParent(drivingSeat);
        for (int i = 0; i < cubePairs.Count; i++)
        {
            foreach (Joint joint in cubePairs[i].transform.GetComponentsInChildren<Joint>())
            {
                if (joint.connectedBody == null)
                    joint.connectedBody = body;
            }
        }
    }
}
