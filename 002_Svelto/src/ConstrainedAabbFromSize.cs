/*
 * A region of a robot given by the sizes of its boxes, which may lock movement in the horizontal
 * plane.
 */
using UnityEngine;

internal sealed class ConstrainedAabbFromSize
{
    public Vector3[] sizeConstraint;
    public bool lockXzMovement;
}
