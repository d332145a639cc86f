/*
 * The mind of an AI-driven robot, on the robot's body: the cube it drives from, its waypoints, its
 * index as a player, its speed and turning limits, its size, how it shoots, how long it lives and
 * when it is respawned, and the path node it heads for next. Once started it registers with the
 * AIMindManager, takes a node of a free path of its size, and each frame steers along the path
 * (PathFollower, avoiding obstacles) or, with no path left, toward a wandering point (Wanderer);
 * toward the local player's robot while tracking it (TargetTracker), firing while it has it. It
 * drives its robot as its controls (IMachineControl): the steering's x turns, its z is the
 * throttle.
 */
using Svelto.DataStructures;
using Svelto.IoC;
using UnityEngine;

internal sealed class AIMind : MonoBehaviour, IMachineControl
{
    public int aiIndex;
    public float maxSpeed;
    public float maxTurningSpeed;
    public bool largeMachine;
    public float totalLifeTime;
    public float respawnAfterStuck;
    public float respawnDistance;
    public AIShootingInfo shootingInfo;
    public PathNode nextPathNode;

    Cube _cube;
    FasterList<Transform> _waypoints;
    PathFollower _pathFollower;
    TargetTracker _targetTracker;
    Wanderer _wanderer;
    bool _hasTarget;

    [Inject]
    internal AIMindManager MindManager { private get; set; }

    [Inject]
    internal ChunkRepository Machines { private get; set; }

    // The local player's robot, the target.
    [Inject]
    internal CubeBoundsCalculator Target { private get; set; }

    public void Initialise(Cube cube, FasterList<Transform> waypoints)
    {
        _cube = cube;
        _waypoints = waypoints;
    }

    public float horizontalAxis { get; private set; }
    public float forwardAxis { get; private set; }
    public bool moveUpwards { get { return false; } }
    public bool moveDown { get { return false; } }
    public float mouseX { get { return 0f; } }
    public float mouseY { get { return 0f; } }
    public float fire1 { get { return _hasTarget ? 1f : 0f; } }
    public bool pulseAR { get; set; }
    public bool toggleLight { get { return false; } }

    void Start()
    {
        aiIndex = Machines.GetMachineId(TransformUtility.FindRootGameObject(transform));
        MindManager.RegisterMind(this);
        _pathFollower = new PathFollower(transform, maxSpeed, new PathAgent(rigidbody, MachineSize()));
        _targetTracker = new TargetTracker(transform, Target, shootingInfo);
        _wanderer = new Wanderer(transform, 10f, 50f, 4f);
        nextPathNode = MindManager.PickRandomPathNode(largeMachine);
        _pathFollower.SetCurrentNode(nextPathNode);
    }

    void Update()
    {
        _hasTarget = _targetTracker.UpdateTargetAcquisition();
        Vector3 steering;
        if (_pathFollower.GetCurrentNode() != null)
        {
            if (_hasTarget)
                _pathFollower.SetTargetPosition(_targetTracker.GetTargetPosition());
            _pathFollower.Tick(Time.deltaTime);
            steering = _pathFollower.Steering;
        }
        else
        {
            _wanderer.Tick(Time.deltaTime);
            Vector3 direction = _hasTarget ? (_targetTracker.GetTargetPosition() - transform.position).normalized : _wanderer.GetDirection();
            steering = new Vector3(Mathf.Sign(Vector3.Dot(transform.right, direction)), 0f, 1f);
        }
        nextPathNode = _pathFollower.GetCurrentNode();
        horizontalAxis = steering.x;
        forwardAxis = steering.z;
    }

    void OnDestroy()
    {
        MindManager.UnregisterMind(this);
    }

    // The robot's extent, from its solid colliders.
    Vector3 MachineSize()
    {
        Bounds bounds = new Bounds(transform.position, Vector3.zero);
        foreach (Collider collider in GetComponentsInChildren<Collider>())
            if (!collider.isTrigger)
                bounds.Encapsulate(collider.bounds);
        return bounds.size;
    }
}
