/*
 * A cube of a robot with the transform of its object, as the joint builder takes them.
 */
using UnityEngine;

internal sealed class TransformCubePair
{
    public Transform transform;
    public Cube cube;

    public TransformCubePair(Transform transform, Cube cube)
    {
        this.transform = transform;
        this.cube = cube;
    }
}
