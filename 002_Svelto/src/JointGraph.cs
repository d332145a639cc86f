/*
 * Collects the cubes of a robot as the grid builder joins them, pair by pair from the driving
 * seat outwards: one collider zone per cube (keyed by the hash of its grid position), all merged
 * into one bounds tree from which the collider spawner covers the robot. Each zone joins the tree
 * through a group of the tree so far and the zone; the graph is the tree's space, its bounds
 * those of all zones.
 */
using System.Collections.Generic;
using UnityEngine;

internal sealed class JointGraph : ISpatialSpace
{
    private readonly Dictionary<int, ColliderZone> zones = new Dictionary<int, ColliderZone>();
    private BoundsNode root;
    private Bounds bounds;

    public Bounds Bounds
    {
        get { return bounds; }
    }

    public JointGraph(Transform seat)
    {
    }

    public void Connect(int cubeHash, Collider[] cubeColliders, int neighbourHash, Collider[] neighbourColliders)
    {
        AddZone(cubeHash, cubeColliders);
        AddZone(neighbourHash, neighbourColliders);
    }

    public BoundsColliderSpawner BuildColliderSpawner()
    {
        return new BoundsColliderSpawner(root, zones);
    }

    private void AddZone(int cubeHash, Collider[] colliders)
    {
        if (zones.ContainsKey(cubeHash))
            return;
        ColliderZone zone = new ColliderZone(colliders);
        zones.Add(cubeHash, zone);
        if (root == null)
        {
            bounds = zone.GetBounds();
            root = zone;
            return;
        }
        bounds.Encapsulate(zone.GetBounds());
        root = new SpatialLinkGroup(new CaptureCandidate(root, zone, this), delegate { }, delegate { });
    }
}
