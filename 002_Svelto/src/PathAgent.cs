/*
 * The robot that a PathFollower steers: its size, the radius around its centre that holds its
 * footprint, and its current speed from its rigidbody.
 */
using UnityEngine;

internal sealed class PathAgent
{
    readonly Rigidbody _rigidbody;
    readonly Vector3 _size;

    public PathAgent(Rigidbody rigidbody, Vector3 size)
    {
        _rigidbody = rigidbody;
        _size = size;
    }

    /// <summary>
    /// Half the diagonal of the footprint: a robot of size (2, 1, 4) has a radius of about 2.24.
    /// </summary>
    public float GetRadius()
    {
        return new Vector2(_size.x, _size.z).magnitude * 0.5f;
    }

    public Vector3 GetSize()
    {
        return _size;
    }

    public float GetSpeed()
    {
        return _rigidbody.velocity.magnitude;
    }
}
