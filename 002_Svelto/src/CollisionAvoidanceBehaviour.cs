/*
 * Detects obstacles ahead of a machine with eight trigger boxes at the corners of its front face
 * and turns their hits into steering directions. Each box's CollisionNotifier reports its corner
 * as a ±1 x/y vector through NotifyCollision. Primary boxes match the machine's width and height;
 * secondary boxes are four times wider and taller and give an earlier warning. Tick resizes the
 * boxes to the current speed and clears the counts, so DoWeAvoidCollision sees only the hits
 * reported since the last Tick. Raycasts along forward supply a direction when the corner hits
 * cancel out.
 */
using UnityEngine;


public sealed class CollisionAvoidanceBehaviour
{
    private Transform _root;
    private Rigidbody _rigidbody;

    /// <summary>
    /// Indexed by (int)CornerDirection, with one box for each corner.
    /// </summary>
    private BoxCollider[] _primaryColliders = new BoxCollider[4];
    private BoxCollider[] _secondaryColliders = new BoxCollider[4];

    /// <summary>
    /// Moves each box's centre forward by half its length, so the box starts at the parent and
    /// reaches ahead.
    /// </summary>
    private Vector3 _centerZAxisOffset = Vector3.zero;
    private Vector3 _sizePrimaryCollider = Vector3.one;
    private Vector3 _sizeSecondaryCollider = Vector3.one;
    private Vector3 _accumulatedAvoidDirection = Vector3.zero;
    private Vector3 _accumulatedSecondaryAvoidDirection = Vector3.zero;

    private int _primaryCollisionsCount;
    private int _secondaryCollisionsCount;
    private float _primaryColliderXOffset;
    private float _primaryColliderYOffset;
    private float _distanceToFront;
    private int _collisionsMask;

    /// <summary>
    /// Scales the secondary boxes' width, height and corner offsets.
    /// </summary>
    float secondaryColliderXMultiplier = 4f;
    /// <summary>
    /// Clamp range for the box length along z, which follows speed.
    /// </summary>
    float minimumColliderSize = 1f;
    float maximumColliderSize = 20f;


    public CollisionAvoidanceBehaviour(Transform root, float distanceToFront, Vector3 machineSize)
    {
        _root = root;
        _rigidbody = _root.rigidbody;
        _distanceToFront = distanceToFront;

        // Triggers count only overlaps with objects on these four layers.
        _collisionsMask = 1 << PhysicsLayers.LayerIndexTwelve | 1 << PhysicsLayers.LayerIndexFifteen | 1 << PhysicsLayers.LayerIndexEleven | 1 << PhysicsLayers.LayerIndexSeven;

        var colliderRoot = new GameObject("CollisionsSubscribers").transform;
        colliderRoot.parent = root;
        colliderRoot.localRotation = Quaternion.identity;
        // Places the boxes' parent at the centre of mass moved distanceToFront along forward.
        colliderRoot.position = _root.rigidbody.worldCenterOfMass + _root.forward * _distanceToFront;

        foreach (CornerDirection c in System.Enum.GetValues(typeof(CornerDirection)))
        {
            var index = (int)(c);
            _primaryColliders[index] = CreateCollider(c, colliderRoot, false);
            _secondaryColliders[index] = CreateCollider(c, colliderRoot, true);
        }

        // Primary boxes take the machine's size; for example, a size of (2,1,3) gives secondary
        // boxes of (8,4,3) before Tick sets z.
        _sizePrimaryCollider = machineSize;
        _sizeSecondaryCollider = _sizePrimaryCollider;
        _sizeSecondaryCollider.x *= secondaryColliderXMultiplier;
        _sizeSecondaryCollider.y *= secondaryColliderXMultiplier;

        // Half the width and half the height place each primary box centre on a corner of the
        // front face.
        _primaryColliderXOffset = machineSize.x * 0.5f;
        _primaryColliderYOffset = machineSize.y * 0.5f;
    }

    private BoxCollider CreateCollider(CornerDirection direction, Transform parent, bool secondary)
    {
        var go = new GameObject("Corner_" + direction);

        var transform = go.transform;
        transform.parent = parent;
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;

        go.layer = PhysicsLayers.LayerIndexFifteen;
        var boxCollider = go.AddComponent<BoxCollider>();
        // Trigger boxes report overlaps through OnTriggerStay and do not push the machine.
        boxCollider.isTrigger = true;

        // The notifier reports back to this instance with its corner, layer mask and primary or
        // secondary role.
        var notifierAgent = go.AddComponent<CollisionNotifier>();
        notifierAgent.collisionBehaviour = this;
        notifierAgent.colliderDirection = direction;
        notifierAgent.collisionLayerMask = _collisionsMask;
        notifierAgent.isSecondaryCollider = secondary;

        return boxCollider;
    }

    public void Tick(float deltaTime)
    {
        // Resets the counters and accumulated directions, so only overlaps reported after this
        // call count towards the next DoWeAvoidCollision.
        UpdateCollidersSize();
        _primaryCollisionsCount = 0;
        _secondaryCollisionsCount = 0;
        _accumulatedAvoidDirection = Vector3.zero;
        _accumulatedSecondaryAvoidDirection = Vector3.zero;
    }

    public bool DoWeAvoidCollision(out Vector3 moveDirection, out Vector3 avoidDirection)
    {
        // Primary hits take precedence: the corner vectors are averaged and negated, so the
        // machine moves away from the blocked corners. For example, hits at TopLeft (-1,1,0) and
        // TopRight (1,1,0) average to (0,1,0), which gives a move direction of (0,-1,0).
        if (_primaryCollisionsCount > 0)
        {
            _accumulatedAvoidDirection /= _primaryCollisionsCount;

            //fix reverse-braking forever
            if (_accumulatedAvoidDirection.sqrMagnitude < 0.001f)
            {
                // Opposite corners cancel each other out (for example, all four are hit), so a
                // forward raycast supplies the negated surface normal instead.
                _accumulatedAvoidDirection = TryMoveBackward();
            }

            // Velocity in local space; when the machine is not moving forward and the direction
            // has no z, z is set to 1, so the negated result has z of -1.
            var velocity = Quaternion.Inverse(_root.rotation) * _rigidbody.velocity;
            if (velocity.z < 0.1f && _accumulatedAvoidDirection.z == 0)
            {
                _accumulatedAvoidDirection.z = 1f;//just to use throttle/rewind even if we are not moving!
            }



            moveDirection = -_accumulatedAvoidDirection;
            avoidDirection = Vector3.zero;

            return true;
        }

        // Without primary hits, a terrain hit ahead whose normal points partly upward (y between
        // 0.01 and 0.7) is stored negated in _accumulatedAvoidDirection.
        var unstuckDirection = TryGetUnstuckDirection();
        if (unstuckDirection.y > 0.01f && unstuckDirection.y < 0.7f)
        {
            _accumulatedAvoidDirection = -unstuckDirection;
        }

        moveDirection = Vector3.zero;
        avoidDirection = Vector3.zero;
        // Secondary hits only produce an avoid direction averaged over the hits; the false return
        // means there is no primary obstacle.
        if (_secondaryCollisionsCount > 0)
        {
            avoidDirection = _accumulatedSecondaryAvoidDirection / _secondaryCollisionsCount;
        }
        return false;
    }

    public void NotifyCollision(Vector3 direction, bool secondaryCollision)
    {
        if (!secondaryCollision)
        {
            _primaryCollisionsCount++;
            _accumulatedAvoidDirection += direction;
        }
        else
        {
            _secondaryCollisionsCount++;
            _accumulatedSecondaryAvoidDirection += direction;
        }
    }

    private void UpdateCollidersSize()
    {
        var velocity = _rigidbody.velocity;
        // Box length follows speed, clamped to 1–20; for example, 8 units/s gives a length of 8
        // and a centre offset of 4.
        _sizePrimaryCollider.z = Mathf.Clamp(velocity.magnitude, minimumColliderSize, maximumColliderSize);
        _sizeSecondaryCollider.z = _sizePrimaryCollider.z;
        _centerZAxisOffset.z = _sizePrimaryCollider.z * 0.5f;


        foreach (var collider in _primaryColliders)
        {
            collider.size = _sizePrimaryCollider;
        }

        foreach (var collider in _secondaryColliders)
        {
            collider.size = _sizeSecondaryCollider;
        }

        // Each primary box centre is a front-face corner moved forward by half the box length.
        _primaryColliders[(int)(CornerDirection.TopLeft)].center = _centerZAxisOffset + new Vector3(-_primaryColliderXOffset, _primaryColliderYOffset, 0f);
        _primaryColliders[(int)(CornerDirection.TopRight)].center = _centerZAxisOffset + new Vector3(_primaryColliderXOffset, _primaryColliderYOffset, 0f);
        _primaryColliders[(int)(CornerDirection.BottomRight)].center = _centerZAxisOffset + new Vector3(_primaryColliderXOffset, -_primaryColliderYOffset, 0f);
        _primaryColliders[(int)(CornerDirection.BottomLeft)].center = _centerZAxisOffset + new Vector3(-_primaryColliderXOffset, -_primaryColliderYOffset, 0f);

        // The multiplication binds before the addition, so only the x/y corner offset is scaled by
        // four and the z offset stays the same.
        _secondaryColliders[(int)(CornerDirection.TopLeft)].center = _centerZAxisOffset + new Vector3(-_primaryColliderXOffset, _primaryColliderYOffset, 0f) * secondaryColliderXMultiplier;
        _secondaryColliders[(int)(CornerDirection.TopRight)].center = _centerZAxisOffset + new Vector3(_primaryColliderXOffset, _primaryColliderYOffset, 0f) * secondaryColliderXMultiplier;
        _secondaryColliders[(int)(CornerDirection.BottomRight)].center = _centerZAxisOffset + new Vector3(_primaryColliderXOffset, -_primaryColliderYOffset, 0f) * secondaryColliderXMultiplier;
        _secondaryColliders[(int)(CornerDirection.BottomLeft)].center = _centerZAxisOffset + new Vector3(-_primaryColliderXOffset, -_primaryColliderYOffset, 0f) * secondaryColliderXMultiplier;
    }

    private Vector3 TryMoveBackward()
    {
        RaycastHit hit = new RaycastHit();

        // Casts from the root along forward as far as the boxes reach plus distanceToFront, and
        // returns the negated hit normal, or zero when nothing in the mask is hit.
        if (Physics.Raycast(_root.position, _root.forward, out hit, _sizePrimaryCollider.z + _distanceToFront, _collisionsMask))
        {
            var moveDirection = -hit.normal;
            return moveDirection;
        }

        return Vector3.zero;
    }

    private Vector3 TryGetUnstuckDirection()
    {
        RaycastHit hit = new RaycastHit();

        // Forward is flattened to horizontal, only layer fourteen is tested, and the hit normal is
        // returned without negation.
        Vector3 dir = _root.forward;
        dir.y = 0;
        if (Physics.Raycast(_root.position, dir, out hit, _sizePrimaryCollider.z + _distanceToFront, 1 << PhysicsLayers.LayerIndexFourteen))
        {
            return hit.normal;
        }

        return Vector3.zero;
    }
}
