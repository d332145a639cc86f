/*
 * Collects a robot's cubes as the grid builder joins them, pair by pair from the driving seat
 * outwards: one collider zone per cube (keyed by the hash of its grid position) and one merge
 * candidate per joint. Building the collider spawner merges the cheapest candidate again and
 * again, each merge a link group over the two, until one tree covers the robot.
 */
using System.Collections.Generic;
using UnityEngine;

internal sealed class JointGraph : ISpatialSpace
{
    private readonly Dictionary<int, ColliderZone> zones = new Dictionary<int, ColliderZone>();
    private readonly List<KeyValuePair<int, int>> joints = new List<KeyValuePair<int, int>>();
    private Bounds bounds;

    public JointGraph(Transform seat)
    {
    }

    /// <summary>
    /// Encloses every cube zone.
    /// </summary>
    public Bounds Bounds
    {
        get { return bounds; }
    }

    public void Connect(int cubeHash, Collider[] cubeColliders, int neighbourHash, Collider[] neighbourColliders)
    {
        AddZone(cubeHash, cubeColliders);
        AddZone(neighbourHash, neighbourColliders);
        joints.Add(new KeyValuePair<int, int>(cubeHash, neighbourHash));
    }

    public BoundsColliderSpawner BuildColliderSpawner()
    {
        SortedSet<CaptureCandidate> candidates = new SortedSet<CaptureCandidate>();
        for (int i = 0; i < joints.Count; i++)
        {
            ColliderZone first = zones[joints[i].Key];
            ColliderZone second = zones[joints[i].Value];
            CaptureCandidate candidate = new CaptureCandidate(first, second, this);
            first.AddCandidate(candidate);
            second.AddCandidate(candidate);
            candidates.Add(candidate);
        }
        BoundsNode root = null;
        foreach (ColliderZone zone in zones.Values)
        {
            root = zone;
            break;
        }
        while (candidates.Count > 0)
        {
            CaptureCandidate cheapest = candidates.Min;
            candidates.Remove(cheapest);
            // A joint whose two ends were merged already links the group with itself.
            if (cheapest.GetFirstZone() != cheapest.GetSecondZone())
                root = new SpatialLinkGroup(cheapest, candidate => candidates.Add(candidate), candidate => candidates.Remove(candidate));
        }
        return new BoundsColliderSpawner(root, zones);
    }

    private void AddZone(int cubeHash, Collider[] colliders)
    {
        if (zones.ContainsKey(cubeHash))
            return;
        ColliderZone zone = new ColliderZone(colliders);
        if (zones.Count == 0)
            bounds = zone.GetBounds();
        else
            bounds.Encapsulate(zone.GetBounds());
        zones.Add(cubeHash, zone);
    }
}
