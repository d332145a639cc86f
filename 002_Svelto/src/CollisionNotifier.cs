/*
 * Attached to each corner trigger box, it forwards overlaps with objects on the configured layers
 * to its CollisionAvoidanceBehaviour as that corner's direction vector. The write-only properties
 * are set once by the behaviour when it creates the box.
 */
using UnityEngine;

public sealed class CollisionNotifier : MonoBehaviour
{
    private CollisionAvoidanceBehaviour _collisionBehaviour;
    private int _collisionMask;
    /// <summary>
    /// Left corners give x of -1 and right corners +1; top corners give y of +1 and bottom corners
    /// -1; z stays 0.
    /// </summary>
    private Vector3 _directionMultipliers = Vector3.zero;
    private bool _secondaryCollider;

    public CollisionAvoidanceBehaviour collisionBehaviour { set { _collisionBehaviour = value; } }
    public int collisionLayerMask { set { _collisionMask = value; } }
    public bool isSecondaryCollider { set { _secondaryCollider = value; } }

    public CornerDirection colliderDirection
    {
        set
        {
            switch (value)
            {
                case CornerDirection.TopLeft:
                case CornerDirection.BottomLeft:
                    _directionMultipliers.x = -1f;
                    break;

                case CornerDirection.TopRight:
                case CornerDirection.BottomRight:
                    _directionMultipliers.x = 1f;
                    break;
            }

            switch (value)
            {
                case CornerDirection.TopLeft:
                case CornerDirection.TopRight:
                    _directionMultipliers.y = 1f;
                    break;

                case CornerDirection.BottomRight:
                case CornerDirection.BottomLeft:
                    _directionMultipliers.y = -1f;
                    break;
            }
        }
    }

    void OnTriggerStay(Collider other)
    {
        // OnTriggerStay fires once per overlapping collider on each physics step, so two
        // overlapping objects are counted twice.
        if ((1 << other.gameObject.layer & _collisionMask) != 0)
        {
            _collisionBehaviour.NotifyCollision(_directionMultipliers, _secondaryCollider);
        }
    }
}
