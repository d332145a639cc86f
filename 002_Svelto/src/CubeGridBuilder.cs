/*
 * Turns a machine's cube records into a connected simulation. It creates a Cube and TreeNode per
 * record, walks breadth-first from the driving seat to find attached cubes, and spawns game
 * objects only for those. It then wires joints between their colliders, boosts chassis health and
 * claims every extra grid cell a cube's colliders reach. Every lookup table is static, so all
 * builder instances share them, and each build clears and refills them; results stay valid only
 * until the next build. Cubes are keyed by the hash code of their Byte3 position, and
 * Byte3.KeyGrid turns such a key back into a position.
 */
using Svelto.IoC;
using System;
using System.Collections.Generic;
using UnityEngine;

internal sealed class CubeGridBuilder
{
    private ISimulationCubeFactory cubeFactory;
    private ICubeCatalog cubeCatalog;
    private CubeTypeDatabase cubeTypeDatabase;
    private JointGraph jointGraph;
    /// <summary>
    /// Set by CreateCubes to the last record whose Id is the driving seat, or null when there is
    /// none; BuildConnectivity dereferences it, so it must be non-null there.
    /// </summary>
    private CubeOrientationState drivingSeat;

    public CubeGridBuilder(ISimulationCubeFactory factory, ICubeCatalog catalog, CubeTypeDatabase database)
    {
        this.cubeFactory = factory;
        this.cubeCatalog = catalog;
        this.cubeTypeDatabase = database;
    }

    /// <summary>
    /// Records by grid position, filled by CreateCubes and read by neighbour lookup and object
    /// creation.
    /// </summary>
    private static Dictionary<Byte3, CubeOrientationState> statesByPosition = new Dictionary<Byte3, CubeOrientationState>();
    /// <summary>
    /// Spawned game objects keyed by position hash, filled by BuildCubeObjects and read by joint
    /// and footprint steps.
    /// </summary>
    private static Dictionary<int, GameObject> cubeObjects = new Dictionary<int, GameObject>();
    /// <summary>
    /// All created cubes keyed by position hash, including those never reached from the seat.
    /// </summary>
    private static Dictionary<int, Cube> cubesByHash = new Dictionary<int, Cube>();
    /// <summary>
    /// Only nodes reached from the driving seat; membership here decides whether a cube gets a game
    /// object.
    /// </summary>
    private static Dictionary<int, TreeNode> nodesByHash = new Dictionary<int, TreeNode>();
    /// <summary>
    /// Each entry packs two position hashes: the node that found the link in the low 32 bits, its
    /// neighbour in the high 32 bits.
    /// </summary>
    private static Svelto.DataStructures.FasterList<ulong> connections = new Svelto.DataStructures.FasterList<ulong>();
    private static Queue<TreeNode> pendingNodes = new Queue<TreeNode>();

    /// <summary>
    /// The order matters because each step reads tables the previous one filled. Connectivity needs
    /// the cubes and seat, objects exist only for reached nodes, joints need those objects, and
    /// chassis reinforcement and footprint expansion run on the finished tree. The set must contain
    /// a driving seat.
    /// </summary>
    public NodeTraversal BuildCubeGrid(CubeSet cubeSet, ChunkStorage storage)
    {
        this.CreateCubes(cubeSet);
        NodeTraversal traversal = this.BuildConnectivity(storage);
        this.BuildCubeObjects(cubeSet, storage);
        this.BuildJoints(traversal);
        this.ReinforceChassis(traversal);
        this.AddGridLocations(storage, traversal);
        return traversal;
    }

    /// <summary>
    /// Computes connectivity only, with no objects or joints. Returns null when the set is empty or
    /// has no driving seat. An empty set leaves the previous contents of the static tables in
    /// place.
    /// </summary>
    public NodeTraversal BuildGridIfReady(CubeSet cubeSet, ChunkStorage storage)
    {
        if (cubeSet.GetCubeCount() > 0)
            this.CreateCubes(cubeSet);
        else
            this.drivingSeat = null;
        NodeTraversal traversal = null;
        if (this.drivingSeat != null)
            traversal = this.BuildConnectivity(storage);
        return traversal;
    }

    /// <summary>
    /// Tags each spawned object with its origin cell, then lets ExpandCubeFootprint claim the
    /// further cells its colliders cover.
    /// </summary>
    private void AddGridLocations(ChunkStorage storage, NodeTraversal traversal)
    {
        foreach (KeyValuePair<int, GameObject> keyValuePair in CubeGridBuilder.cubeObjects)
        {
            Byte3 grid = Byte3.KeyGrid((uint)keyValuePair.Key);
            GameObject gameObject = keyValuePair.Value;
            CubeGridLocation cubeGridLocation = gameObject.AddComponent<CubeGridLocation>();
            cubeGridLocation.gridLocation = grid;
            this.ExpandCubeFootprint(grid, traversal, storage);
        }
    }

    private void BuildJoints(NodeTraversal traversal)
    {
        int seatHash = this.drivingSeat.Position.GetHashCode();
        GameObject seatObject = CubeGridBuilder.GetCubeObject(seatHash);
        // Each object's child colliders are gathered once, because a cube can appear in many
        // connections.
        Dictionary<int, Collider[]> dictionary = new Dictionary<int, Collider[]>();
        foreach (KeyValuePair<int, GameObject> keyValuePair in CubeGridBuilder.cubeObjects)
        {
            Collider[] componentsInChildren = keyValuePair.Value.GetComponentsInChildren<Collider>();
            dictionary.Add(keyValuePair.Key, componentsInChildren);
        }
        this.jointGraph = new JointGraph(seatObject.transform);
        // Walks connections from last discovered to first. Both hashes of every pair are in the
        // collider table, because BuildConnectivity only records pairs between reached nodes and
        // BuildCubeObjects spawns an object for each of them.
        for (int index = CubeGridBuilder.connections.Count - 1; index >= 0; --index)
        {
            ulong connection = CubeGridBuilder.connections[index];
            // The low 32 bits give the first hash and the shift by 32 gives the second. For
            // example, packing 5 and 7 yields 0x0000000700000005, which splits back into 5 and 7.
            int firstHash = (int)((long)connection & (long)uint.MaxValue);
            int secondHash = (int)((long)connection >> 32);
            this.jointGraph.Connect(firstHash, dictionary[firstHash], secondHash, dictionary[secondHash]);
        }
        // The spawner built from the joint graph is handed back to callers on the traversal.
        traversal.context = this.jointGraph.BuildColliderSpawner();
    }

    /// <summary>
    /// Clears the seat and both tables before refilling them. A duplicate position makes
    /// Dictionary.Add throw.
    /// </summary>
    private void CreateCubes(CubeSet cubeSet)
    {
        CubeGridBuilder.cubesByHash.Clear();
        CubeGridBuilder.statesByPosition.Clear();
        this.drivingSeat = null;
        foreach (CubeOrientationState state in cubeSet.GetCubes())
        {
            CubeGridBuilder.statesByPosition.Add(state.Position, state);
            if (state.Id == CubeTypeID.DrivingSeatCubeID)
                this.drivingSeat = state;
            TreeNode node = new TreeNode();
            Cube cube = new Cube(node, this.cubeCatalog.CubeTypeDataOf((CubeTypeID)state.Id).cubeData, state.Position, (int)state.Facing);
            cube.SetTag(this.cubeTypeDatabase.GetTier((CubeTypeID)state.Id));
            node.Data = cube;
            // A node's active flag mirrors the record's locked flag.
            node.IsActive = state.IsLocked;
            int hashCode = cube.Position.GetHashCode();
            CubeGridBuilder.cubesByHash.Add(hashCode, cube);
        }
    }

    /// <summary>
    /// Iterates reached nodes, not the whole set, so unattached records never get an object.
    /// Chassis cubes also get a tint chosen from their materials, plus an anti-gravity flag when
    /// the object has that component.
    /// </summary>
    private void BuildCubeObjects(CubeSet cubeSet, ChunkStorage storage)
    {
        CubeGridBuilder.cubeObjects.Clear();
        foreach (KeyValuePair<int, TreeNode> keyValuePair in CubeGridBuilder.nodesByHash)
        {
            CubeOrientationState state = CubeGridBuilder.statesByPosition[Byte3.KeyGrid(keyValuePair.Key)];
            GameObject go = this.cubeFactory.BuildCube((CubeTypeID)state.Id, CubeGeometry.ByteGridToWorld(state.Position), CubeOrientationState.GetOrientation(state.Facing));
            int hashCode = state.Position.GetHashCode();
            Cube cube = CubeGridBuilder.cubesByHash[hashCode];
            cube.LoadFrom(go.GetComponent<CubeInstance>());
            if (cube.GetData().category == CubeCategory.Chassis)
            {
                this.ApplyChassisColor(go, cube);
                if (go.GetComponent<CubeAntiGravity>())
                    cube.HasAntiGravity = true;
            }
            CubeGridBuilder.cubeObjects.Add(hashCode, go);
            // Places the cube at its origin cell only; ExpandCubeFootprint adds the rest later.
            storage.PlaceBlock(state.Position, cube, go);
        }
    }

    /// <summary>
    /// Breadth-first search from the seat, trying every face of each dequeued node. A neighbour
    /// counts only if FindNeighbour accepts it, its type is in the database and its slot count is
    /// above zero. The seat is marked connected before the loop, and every node added afterwards is
    /// marked too.
    /// </summary>
    private NodeTraversal BuildConnectivity(ChunkStorage storage)
    {
        CubeGridBuilder.connections.Clear();
        CubeGridBuilder.nodesByHash.Clear();
        CubeGridBuilder.pendingNodes.Clear();
        NodeTraversal traversal = new NodeTraversal();
        int seatHash = this.drivingSeat.Position.GetHashCode();
        traversal.startNode = CubeGridBuilder.GetNode(seatHash);
        traversal.startNode.Data.IsConnected = true;
        CubeGridBuilder.nodesByHash.Add(seatHash, traversal.startNode);
        CubeGridBuilder.pendingNodes.Enqueue(traversal.startNode);
        while (CubeGridBuilder.pendingNodes.Count > 0)
        {
            TreeNode current = CubeGridBuilder.pendingNodes.Dequeue();
            if (current == null || current.Data == null)
                ConnectionManager.GetInstance().GetClient().ErrorLog.WriteError(StringDecoder.GetString(-62459703));
            int currentHash = current.Data.Position.GetHashCode();
            int faceIndex = 0;
            while (faceIndex < CubeFaceExtensions.GetFaceCount())
            {
                CubeOrientationState neighbourState = this.FindNeighbour(current, (CubeFace)faceIndex, storage);
                if (neighbourState != null && this.cubeTypeDatabase.HasCubeType((CubeTypeID)neighbourState.Id))
                {
                    int neighbourHash = neighbourState.Position.GetHashCode();
                    int slots = this.GetConnectionSlots(neighbourState);
                    if (slots > 0)
                    {
                        TreeNode neighbour;
                        // A first-time neighbour is parented to the node that found it, so the
                        // tree follows discovery order. A known neighbour is linked but not
                        // reparented.
                        if (!CubeGridBuilder.nodesByHash.ContainsKey(neighbourHash))
                        {
                            neighbour = CubeGridBuilder.GetNode(neighbourHash);
                            neighbour.Data.IsConnected = true;
                            CubeGridBuilder.pendingNodes.Enqueue(neighbour);
                            neighbour.SetParent(current);
                            CubeGridBuilder.nodesByHash.Add(neighbourHash, neighbour);
                        }
                        else
                            neighbour = CubeGridBuilder.nodesByHash[neighbourHash];
                        // Health and max health are set to the slot count, and set again each time
                        // another node links to the same neighbour.
                        neighbour.Data.Health = slots;
                        neighbour.Data.MaxHealth = slots;
                        NodeTraversal.Connect(current, neighbour);
                        // The pair is recorded on every link, so two adjacent cubes that accept
                        // each other appear twice, once from each side.
                        CubeGridBuilder.connections.Add((ulong)currentHash | (ulong)neighbourHash << 32);
                    }
                }
                ++faceIndex;
            }
        }
        return traversal;
    }

    /// <summary>
    /// Chassis cubes among the start node's dependents end with four times their health. For
    /// example, max health 2 gains ceil(3 * 2) = 6 and becomes 8. Both values are clamped at zero
    /// and written back to the cube stored under the same position hash.
    /// </summary>
    private void ReinforceChassis(NodeTraversal traversal)
    {
        Svelto.DataStructures.FasterList<TreeNode> nodes = traversal.startNode.GetDependents();
        for (int index = 0; index < nodes.Count; ++index)
        {
            if (nodes[index].Data.GetData().category == CubeCategory.Chassis)
            {
                int bonusHealth = Mathf.CeilToInt(3f * (float)nodes[index].Data.MaxHealth);
                nodes[index].Data.MaxHealth = Mathf.Max(0, nodes[index].Data.MaxHealth + bonusHealth);
                nodes[index].Data.Health = Mathf.Max(0, nodes[index].Data.Health + bonusHealth);
                int hashCode = nodes[index].Data.Position.GetHashCode();
                CubeGridBuilder.cubesByHash[hashCode].MaxHealth = nodes[index].Data.MaxHealth;
                CubeGridBuilder.cubesByHash[hashCode].Health = nodes[index].Data.Health;
            }
        }
    }

    private int GetConnectionSlots(CubeOrientationState state)
    {
        return this.cubeTypeDatabase.GetSlots((CubeTypeID)state.Id);
    }

    /// <summary>
    /// Flood fill over cell offsets from the cube's origin, starting at zero. An offset whose point
    /// lies on or inside any collider's bounds (squared distance below 0.0001) adds its six face
    /// neighbours to the list, and if nonzero, its cell is claimed for this cube. Offsets touching
    /// no collider are neither expanded nor claimed, so the fill stops at the edge of the cube's
    /// shape.
    /// </summary>
    private void ExpandCubeFootprint(Byte3 grid, NodeTraversal traversal, ChunkStorage storage)
    {
        List<Vector3> offsets = new List<Vector3>();
        offsets.Add(Vector3.zero);
        Cell cell = storage.GetBlockAtIndex(grid);
        Transform transform = cell.GetGameObject().transform;
        Collider[] componentsInChildren = cell.GetGameObject().GetComponentsInChildren<Collider>();
        bool isOtherCell = false;
        int next = 0;
        while (next < offsets.Count)
        {
            Vector3 offset = offsets[next++];
            foreach (Collider collider in componentsInChildren)
            {
                // Offsets run along world axes from the object's position, scaled by the 0.2 cell
                // size.
                Vector3 end = transform.position + CubeGeometry.ScaleToCell(offset);
                Vector3 closest = collider.ClosestPointOnBounds(end);
                if ((closest - end).sqrMagnitude < 0.0001f)
                {
                    for (float dx = -1f; dx <= 1f; ++dx)
                    {
                        for (float dy = -1f; dy <= 1f; ++dy)
                        {
                            for (float dz = -1f; dz <= 1f; ++dz)
                            {
                                Vector3 step = new Vector3(dx, dy, dz);
                                float sqrMagnitude = step.sqrMagnitude;
                                // Keeps only steps of length 1, the six face neighbours; edge and
                                // corner diagonals have squared length 2 or 3.
                                if ((double)sqrMagnitude > 0.899999976158142 && (double)sqrMagnitude < 1.10000002384186)
                                {
                                    Vector3 neighbourOffset = step + offset;
                                    if (!offsets.Contains(neighbourOffset))
                                        offsets.Add(neighbourOffset);
                                }
                            }
                        }
                    }
                    // Offset zero is the origin cell, which already holds this cube.
                    isOtherCell = offset.sqrMagnitude > 0.01f;
                    if (isOtherCell)
                    {
                        Byte3 neighbourGrid = grid + new Byte3(offset);
                        if (storage.IsInsideGrid(neighbourGrid))
                        {
                            Cell otherCell = storage.GetBlockAtIndex(neighbourGrid);
                            // A cell whose stored position differs from its index is another
                            // cube's extension. It is taken over by this cube, while a cell that
                            // is some cube's own origin is left alone.
                            if (otherCell != null && otherCell.GetPosition() != neighbourGrid)
                            {
                                otherCell.GetCube().Positions.Remove(neighbourGrid);
                                storage.RemoveBlockAtIndex(neighbourGrid);
                                otherCell = null;
                            }
                            if (otherCell == null)
                            {
                                storage.PlaceBlock(neighbourGrid, cell.GetCube(), cell.GetGameObject());
                                cell.GetCube().Positions.Add(neighbourGrid);
                            }
                        }
                    }
                    // One matching collider is enough for an offset; the remaining colliders are
                    // skipped.
                    break;
                }
            }
        }
    }

    public Cube GetCubeStateByHash(int hash)
    {
        return CubeGridBuilder.cubesByHash[hash];
    }

    /// <summary>
    /// Throws KeyNotFoundException if no cube was created under that hash.
    /// </summary>
    private static TreeNode GetNode(int hash)
    {
        return CubeGridBuilder.cubesByHash[hash].GetSource();
    }

    private static GameObject GetCubeObject(int hash)
    {
        return CubeGridBuilder.cubeObjects[hash];
    }

    private void ApplyChassisColor(GameObject go, Cube cube)
    {
        this.PickCubeColor(go, cube);
    }

    /// <summary>
    /// Reads a colour property from each renderer's shared material and keeps the one scoring
    /// highest in IsCloserToMidtone. The cube's current tint is replaced only on a strictly higher
    /// score.
    /// </summary>
    private void PickCubeColor(GameObject go, Cube cube)
    {
        Renderer[] componentsInChildren = go.GetComponentsInChildren<Renderer>();
        for (int index = 0; index < componentsInChildren.Length; ++index)
        {
            if (componentsInChildren[index].sharedMaterial.HasProperty(StringDecoder.GetString(-62500024)))
            {
                Color color = componentsInChildren[index].sharedMaterial.GetColor(StringDecoder.GetString(-62500024));
                if (this.IsCloserToMidtone(color, cube.Tint))
                    cube.Tint = color;
            }
        }
    }

    /// <summary>
    /// Scores each colour by summing, over red, green and blue, the distance to the nearer of 0 or
    /// 1, and ignores alpha. For example, mid-grey (0.5,0.5,0.5) scores 1.5 and pure red scores 0.
    /// </summary>
    private bool IsCloserToMidtone(Color candidate, Color current)
    {
        float candidateScore = 0.0f;
        float currentScore = 0.0f;
        for (int index = 0; index < 3; ++index)
        {
            candidateScore += Mathf.Min(candidate[index], 1f - candidate[index]);
            currentScore += Mathf.Min(current[index], 1f - current[index]);
        }
        return candidateScore > currentScore;
    }

    private CubeOrientationState GetStateAt(Byte3 position)
    {
        if (CubeGridBuilder.statesByPosition.ContainsKey(position))
            return CubeGridBuilder.statesByPosition[position];
        return null;
    }

    /// <summary>
    /// Returns a neighbour only when this cube's face is free, the cell in the rotated face
    /// direction holds a record, and that record's cube accepts a connection on the opposite face.
    /// An exception during the check is logged and treated as no neighbour.
    /// </summary>
    private CubeOrientationState FindNeighbour(TreeNode node, CubeFace face, ChunkStorage storage)
    {
        Cube cube = node.Data;
        if (cube.IsFaceFree(face))
        {
            Vector3 direction = CubeGeometry.FaceToDirection(face).ToVector3();
            // The face direction is rotated by the cube's own orientation before stepping to the
            // adjacent cell.
            Vector3 rotatedDirection = CubeOrientationState.GetOrientation(cube.Slot) * direction;
            Byte3 neighbourPosition = cube.Position + new Byte3(rotatedDirection);
            CubeOrientationState state = this.GetStateAt(neighbourPosition);
            if (state != null)
            {
                try
                {
                    PersistentCubeData cubeData = this.cubeCatalog.CubeTypeDataOf((CubeTypeID)state.Id).cubeData;
                    if (CubeFaceExtensions2.IsSelectableNormal(cubeData, CubeOrientationState.GetOrientation(state.Facing), -rotatedDirection))
                        return state;
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Visits every node reachable through dependents in breadth-first order, then refreshes the
    /// storage's cube set and logs.
    /// </summary>
    private void CollectSubtree(TreeNode root, ChunkStorage storage)
    {
        HashSet<TreeNode> nodeSet = new HashSet<TreeNode>();
        Queue<TreeNode> nodeQueue = new Queue<TreeNode>();
        Svelto.DataStructures.FasterList<TreeNode> nodeList = new Svelto.DataStructures.FasterList<TreeNode>();
        nodeQueue.Enqueue(root);
        while (nodeQueue.Count > 0)
        {
            TreeNode node = nodeQueue.Dequeue();
            nodeSet.Add(node);
            nodeList.Clear();
            nodeList = node.GetDependents();
            for (int index = 0; index < nodeList.Count; ++index)
                nodeQueue.Enqueue(nodeList[index]);
        }
        storage.RefreshCubeSet();
        Print.Log(StringDecoder.GetString(-62459754));
    }
}
