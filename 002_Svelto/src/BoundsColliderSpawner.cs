/*
 * Keeps a set of pooled box colliders that together cover a robot's cubes, using a tree of
 * BoundsNode objects and a map from cube-position hash to ColliderZone supplied by the caller.
 * ResolveColliders removes the zones of the passed cubes and rebuilds the nodes above them, then
 * SpawnFromRoot recycles every current box and walks the tree again. It places one frictionless
 * box for each node that is small enough or empty. All spawned transforms sit in one list, so each
 * respawn and ReleaseSpawned return them to the same pool.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Svelto.DataStructures;

sealed class BoundsColliderSpawner
{
    public BoundsColliderSpawner(BoundsNode rootNode, Dictionary<int, ColliderZone> cubeIdToCubeBoundsMap)
    {
        _cubeIdToCubeBoundsMap = cubeIdToCubeBoundsMap;
        _rootNode = rootNode;
        _currentBay = new FasterList<Transform>();
    }

    static PhysicMaterial noFriction = Resources.Load("NoFriction") as PhysicMaterial;

    public BoundsNode GetRootNode()
    {
        return _rootNode;
    }

    /// <summary>
    /// Updates the current garage bounds.
    /// </summary>
    /// <param name="cubes">current location and bounds of all cubes</param>
    public Transform[] ResolveColliders(FasterList<Cube> cubes, int layer, float trimVolume, GameObjectPool pool)
    {
        for (int i = 0; i < cubes.Count; i++)
        {
            // Zones are keyed by the hash of the cube position, so a cube whose position hash is
            // not in the map is skipped.
            int index = cubes[i].Position.GetHashCode();

            if (_cubeIdToCubeBoundsMap.ContainsKey(index) == true)
            {
                destroyBoundsBox(_cubeIdToCubeBoundsMap[index]);
                _cubeIdToCubeBoundsMap.Remove(index);
            }
        }

        // With no cubes passed the tree is unchanged, so the existing boxes are returned as they
        // are instead of being respawned.
        if (cubes.Count > 0)
        {
            return SpawnFromRoot(layer, trimVolume, pool);
        }
        else
            return _currentBay.ToArray();
    }

    void destroyBoundsBox(ColliderZone cubeBounds)
    {
        BoundsNode bounds = cubeBounds.GetParent();

        // The zone is detached from its parent node. Recalculate is then called on that node and on
        // each node above it until GetParent gives null.
        bounds = bounds.Detach(cubeBounds);
        do
        {
            bounds.Recalculate();
            bounds = bounds.GetParent();
        }
        while (bounds != null);
    }

    void recycleBoxInternal(GameObjectPool pool)
    {
        for (int i = _currentBay.Count - 1; i >= 0; i--)
        {
            pool.Recycle(_currentBay[i].gameObject, 0, true);
        }
        _currentBay.Clear();
    }

    public void ReleaseSpawned(GameObjectPool pool)
    {
        for (int i = _currentBay.Count - 1; i >= 0; i--)
        {
            pool.Recycle(_currentBay[i].gameObject, 0, true);
            _currentBay[i].parent = null;
        }

        _currentBay.Clear();
    }

    public Transform[] SpawnFromRoot(int garageLayer, float trimVolume, GameObjectPool pool)
    {
        recycleBoxInternal(pool);
        _garageLayer = garageLayer;

        addBoxes(_rootNode, node => createAndFillBox(node, pool), trimVolume);

        return _currentBay.ToArray();
    }

    void createAndFillBox(BoundsNode bounds, GameObjectPool pool)
    {
        _currentBay.Add((createBox(bounds.GetBounds(), pool)).transform);
    }

    GameObject createBox(Bounds bounds, GameObjectPool pool)
    {
        BoxCollider collider = null;
        // The callback adds the collider. When the pool hands back an object without running it,
        // collider stays null and the existing BoxCollider is fetched below.
        GameObject cube = pool.Use("CubeMesh", 0, null,b=> collider = b.AddComponent<BoxCollider>() ); 
        
        cube.layer = _garageLayer;
        if (collider == null)
            collider = cube.GetComponent<BoxCollider>();
        collider.material = noFriction;

        cube.transform.position = bounds.center;
        collider.size = bounds.size;

        return cube;
    }

    /// <summary>
    /// Walks the tree without recursion or a stack. It tries the left node first, then the
    /// right node, and otherwise steps up through GetParent until that gives null. A node is
    /// entered only while its distance is above trimVariation and it is not empty. A node that
    /// fails either test goes to onLeaf, so a larger trimVariation yields fewer, bigger boxes.
    /// </summary>
    void addBoxes(BoundsNode targetBounds, Action<BoundsNode> onLeaf, float trimVariation)
    {
        BoundsNode previousBounds = null;
        bool goRight = true;

        while (targetBounds != null)
        {
            if (goRight && targetBounds.GetLeft() != null
                && targetBounds.GetDistance() > trimVariation
                && targetBounds.IsEmpty() == false)
                targetBounds = targetBounds.GetLeft();
            else if (targetBounds.GetRight() != null
                && targetBounds.GetRight() != previousBounds
                && targetBounds.GetDistance() > trimVariation
                && targetBounds.IsEmpty() == false)
            {
                targetBounds = targetBounds.GetRight();
                goRight = true;
            }
            else
            {
                // previousBounds remembers the node just left. On coming back, the right
                // branch already visited is not entered again, and goRight = false stops a second
                // trip down the left side.
                if (targetBounds.GetDistance() <= trimVariation || targetBounds.IsEmpty() == true)
                    onLeaf(targetBounds);

                previousBounds = targetBounds;
                targetBounds = targetBounds.GetParent();
                goRight = false;
            }
        }
    }

    FasterList<Transform>      _currentBay;

    int                             _garageLayer;
    BoundsNode                      _rootNode;

    Dictionary<int, ColliderZone>   _cubeIdToCubeBoundsMap;
}
