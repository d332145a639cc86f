/*
 * The mind of an AI-driven robot: the cube it drives from, its waypoints, its index as a player,
 * its speed and turning limits, its size, how it shoots, how long it lives and when it is
 * respawned, and the path node it heads for next.
 */
using Svelto.DataStructures;
using UnityEngine;

internal sealed class AIMind : MonoBehaviour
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

    public void Initialise(Cube cube, FasterList<Transform> waypoints)
    {
        _cube = cube;
        _waypoints = waypoints;
    }
}
