/*
 * Turns a chunk's damage report into destroyed and damaged cube lists, updates connectivity, and
 * then either trims the chunk or tears down the whole machine. Results run through several steps
 * in order: cube views are released, particle effects are drawn from a shared pool, the mesh
 * rebuild is deferred to the end of the frame, and the machine group is updated. Mesh rebuilds are
 * batched per chunk in a dictionary of pending tasks, so several hits in one frame merge into one
 * rebuild. A message listener also explodes machines when they are reported disabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Svelto.Communication.SignalChain;
using Svelto.Context;
using Svelto.DataStructures;
using Svelto.IoC;
using Svelto.Tasks;
using UnityEngine;

internal sealed class ChunkDestructionController : ControllerBase, IWaitForFrameworkDestruction, IWaitForFrameworkInitialization
{
    [Inject]
    public MachineCubeSpawner EffectPrefabs { private get; set; }

    [Inject]
    public MachineEventDispatcher ChunkSpawner { private get; set; }

    [Inject]
    public ChunkRepository ChunkRepository { private get; set; }

    [Inject]
    public GameObjectPool EffectPool { private get; set; }

    [Inject]
    public ConnectivityService ConnectivityService { private get; set; }

    [Inject]
    public EventBroadcaster RemovalNotifier { private get; set; }

    [Inject]
    public CommandFactory CommandFactory { private get; set; }

    public GameObject LargeEffectPrefab;
    public GameObject SmallEffectPrefab;

    readonly CubeGraphPartitioner _partitioner = new CubeGraphPartitioner();
    /// <summary>
    /// Keyed by chunk id; each entry holds the running mesh task and the cubes gathered for it
    /// until that task runs.
    /// </summary>
    readonly Dictionary<int, PendingTask> _pendingTasks = new Dictionary<int, PendingTask>();

    /// <summary>
    /// Static scratch lists shared by every instance and reused on each call; ProcessDestruction
    /// clears them first, so they only hold the current call's cubes.
    /// </summary>
    static readonly FasterList<Cube> _destroyedCubes = new FasterList<Cube>();
    static readonly FasterList<Cube> _damagedCubes = new FasterList<Cube>();

    /// <summary>
    /// Subscribes to machine-disabled messages; OnFrameworkDestroyed removes the same handler.
    /// </summary>
    public void OnDependenciesInjected()
    {
        RemovalNotifier.AddMessageListener(new Action<int, string>(OnMachineDisabled));
    }

    public void OnFrameworkInitialized()
    {
        // Fills the pool up front (50 large, 50 small, 4 whole-machine effects) and runs the
        // matching initialiser on each instance, so spawning later reuses existing objects.
        EffectPool.Preallocate(LargeEffectPrefab, 50, InitialiseLargeEffect);
        EffectPool.Preallocate(SmallEffectPrefab, 50, InitialiseEffect);
        EffectPool.Preallocate(EffectPrefabs.MachinePrefab, 4, InitialiseEffect);
    }

    public void OnFrameworkDestroyed()
    {
        RemovalNotifier.RemoveMessageListener(new Action<int, string>(OnMachineDisabled));
    }

    public void DestroyChunk(PlayerBodyData bodyData, int playerId, int chunkId)
    {
        ProcessDestruction(bodyData, playerId, chunkId);
    }

    void ProcessDestruction(PlayerBodyData bodyData, int playerId, int chunkId)
    {
        ChunkStorage storage = ChunkRepository.GetChunkStorage(chunkId);
        // Read before any block is removed, so it can be compared with the count taken after
        // ReleaseCubeViews.
        int previousCubeCount = storage.GetBlockCount();

        if (bodyData.Body == null)
            return;

        _destroyedCubes.Clear();
        _damagedCubes.Clear();

        // A count of zero marks a cube as destroyed; any other count means it survived with
        // damage.
        foreach (KeyValuePair<Cube, int> pair in bodyData.Counts)
        {
            if (pair.Value == 0)
                _destroyedCubes.Add(pair.Key);
            else
                _damagedCubes.Add(pair.Key);
        }

        Rigidbody rigidbody = ChunkRepository.GetParts(chunkId)[0].rigidbody;
        Transform rigidbodyTransform = rigidbody.transform;

        if (rigidbodyTransform == null)
        {
            Debug.LogException(new Exception(StringDecoder.GetString(-62499012)));
            return;
        }

        // Groups cut off by the destroyed cubes are worked out before connectivity is updated, and
        // both lists go to the connectivity service.
        FasterList<Cube> separatedCubes = _partitioner.SplitCubeGroups(_destroyedCubes);
        bool chunkDestroyed = UpdateConnectivity(chunkId, _destroyedCubes, separatedCubes);

        if (!chunkDestroyed)
        {
            // Each cut-off cube is handled as destroyed: pending damage is applied, it leaves the
            // damaged list, and it joins the destroyed list.
            for (int i = 0; i < separatedCubes.Count; i++)
            {
                ApplyPendingDamage(separatedCubes[i]);

                if (_damagedCubes.Contains(separatedCubes[i]))
                    _damagedCubes.Remove(separatedCubes[i]);

                _destroyedCubes.Add(separatedCubes[i]);
            }

            if (_destroyedCubes.Count > 0)
            {
                ReleaseCubeViews(_destroyedCubes, chunkId);
                SpawnEffects(_destroyedCubes, chunkId);
            }

            // Taken after ReleaseCubeViews has removed blocks from storage, so it differs from
            // previousCubeCount by the blocks just removed.
            int currentCubeCount = storage.GetBlockCount();
            ScheduleMeshUpdate(rigidbody, _destroyedCubes, _damagedCubes, chunkId, currentCubeCount, previousCubeCount);

            ChunkSpawner.ChangeMachineGroup(chunkDestroyed, playerId, chunkId, rigidbodyTransform.parent, _destroyedCubes, _damagedCubes);

            // Damage is reset only after the damaged list has been passed to ChangeMachineGroup.
            for (int i = 0; i < _damagedCubes.Count; i++)
                _damagedCubes[i].damage = 0;
        }
        else
        {
            // Whole-chunk path: spawned bounds objects go back to the pool and one machine-sized
            // effect plays at the body's centre of mass.
            ChunkRepository.GetBoundsSpawner(chunkId).ReleaseSpawned(EffectPool);
            SpawnChunkEffect(bodyData.Body.worldCenterOfMass);

            Transform root = TransformUtility.FindRootGameObject(rigidbodyTransform).transform;

            SignalChain chain = new SignalChain(root);
            chain.Broadcast<string>(StringDecoder.GetString(-62491822));

            HashSet<Cube> allCubes = storage.GetCubeSet();
            FasterList<Cube> remainingCubes = null;

            if (allCubes.Count > 0)
            {
                // Works on a copy of the cube set, so pending damage, view release and effects all
                // run over a fixed list. If the set is empty, remainingCubes stays null and is
                // passed as null.
                remainingCubes = new FasterList<Cube>(allCubes.Count);
                remainingCubes.AddRange(allCubes.ToArray());

                for (int i = 0; i < remainingCubes.Count; i++)
                    ApplyPendingDamage(remainingCubes[i]);

                ReleaseCubeViews(remainingCubes, chunkId);
                SpawnEffects(remainingCubes, chunkId);
            }

            ChunkSpawner.ChangeMachineGroup(chunkDestroyed, playerId, chunkId, rigidbodyTransform.parent, remainingCubes, null);

            // The root object is destroyed last, after the signal broadcast and cube cleanup have
            // used its hierarchy.
            UnityEngine.Object.Destroy(root.gameObject);
        }
    }

    bool UpdateConnectivity(int chunkId, FasterList<Cube> destroyedCubes, FasterList<Cube> separatedCubes)
    {
        ConnectivityService.RemoveCubes(chunkId, destroyedCubes, separatedCubes);

        return ConnectivityService.IsDestroyed(chunkId);
    }

    void ScheduleMeshUpdate(Rigidbody rigidbody, FasterList<Cube> destroyedCubes, FasterList<Cube> damagedCubes, int chunkId, int currentCubeCount, int previousCubeCount)
    {
        // The balancer callback is built now from the before and after counts, but it is only
        // called when the deferred rebuild has destroyed cubes to process.
        Action<bool, bool> onComplete = MachineAssembler.CreateMassBalancer(rigidbody, destroyedCubes, currentCubeCount, previousCubeCount);

        PendingTask pending;
        // The first hit on a chunk creates its entry; later hits append to the same lists.
        if (!_pendingTasks.TryGetValue(chunkId, out pending))
        {
            pending = new PendingTask();
            _pendingTasks[chunkId] = pending;

            pending.cubesToAdd = new FasterList<Cube>();
            pending.cubesToRemove = new FasterList<Cube>();
        }

        pending.cubesToAdd.AddRange(destroyedCubes);
        pending.cubesToRemove.AddRange(damagedCubes);

        // Any rebuild already queued for this chunk is stopped and replaced, so hits landing
        // before the frame ends lead to one rebuild over all gathered cubes.
        if (pending.task != null)
            pending.task.Stop();

        pending.task = TaskRunner.Instance.CreateTask(UpdateMeshes(onComplete, chunkId, rigidbody));
        pending.task.Start();
    }

    IEnumerator UpdateMeshes(Action<bool, bool> onComplete, int chunkId, Rigidbody body)
    {
        // Waits for the end of the frame, so the lists are read only after every hit in that frame
        // has been added.
        yield return new WaitForEndOfFrame();

        FasterList<Cube> addedCubes = _pendingTasks[chunkId].cubesToAdd;
        FasterList<Cube> removedCubes = _pendingTasks[chunkId].cubesToRemove;

        if (body == null)
            yield break;

        ChunkMeshUpdater meshUpdater = body.gameObject.GetComponent<ChunkMeshUpdater>();

        if (removedCubes.Count > 0)
        {
            // Damaged cubes are refreshed and destroyed cubes removed from the mesh; each list is
            // cleared once handled, so the next batch starts empty.
            meshUpdater.UpdateCubes(removedCubes);
            removedCubes.Clear();
        }

        if (addedCubes.Count > 0)
        {
            meshUpdater.RemoveCubes(addedCubes);

            bool isStatic = ChunkRepository.IsStatic(chunkId);

            // Static chunks use layer seven and mass 1.5. Otherwise single player uses layer nine
            // and mass 3, and other modes use layer eleven and mass 10.
            int layer = !isStatic ? (GameSettings.IsSinglePlayer() ? PhysicsLayers.LayerIndexNine : PhysicsLayers.LayerIndexEleven) : PhysicsLayers.LayerIndexSeven;
            float mass = !isStatic ? (GameSettings.IsSinglePlayer() ? 3f : 10f) : 1.5f;

            Transform[] fragments = ChunkRepository.GetBoundsSpawner(chunkId).ResolveColliders(addedCubes, layer, mass, EffectPool);

            if (fragments != null)
                MachineAssembler.ReattachParts(body.transform, fragments);

            onComplete(false, true);

            addedCubes.Clear();
        }
    }

    /// <summary>
    /// For each cube, removes its block from storage and destroys the block's GameObject when
    /// present. The view is recycled even when no block is found at that position.
    /// </summary>
    public void ReleaseCubeViews(FasterList<Cube> cubes, int chunkId)
    {
        ChunkStorage storage = ChunkRepository.GetChunkStorage(chunkId);

        for (int i = 0; i < cubes.Count; i++)
        {
            Cell cell = storage.GetBlockAtIndex(cubes[i].Position);

            if (cell != null)
            {
                storage.RemoveBlockAtIndex(cell.GetPosition());

                if (cell.GetGameObject() != null)
                    UnityEngine.Object.Destroy(cell.GetGameObject());
            }

            cubes[i].GetView().Recycle();
        }
    }

    public void SpawnEffects(FasterList<Cube> cubes, int chunkId)
    {
        int total = cubes.Count;

        if (total == 0)
            return;

        // Group size grows with the batch. For example, 30 cubes give groups of 10, 150 give 20,
        // 500 give 100, and 2500 give 2500/10 = 250.
        int groupSize;
        bool smallBatch = false;

        if (total < 50)
        {
            groupSize = 10;
            smallBatch = true;
        }
        else if (total < 200)
            groupSize = 20;
        else if (total < 1000)
            groupSize = 100;
        else
            groupSize = total / 10;

        int counter = 0;

        // Small batches give each non-chassis cube its own small effect. Chassis cubes are grouped
        // in tens, with the first cube of each group as the spawn point; any leftover partial
        // group emits its own count.
        if (smallBatch)
        {
            Cube groupLeader = null;

            foreach (Cube cube in cubes)
            {
                if (cube.GetData().category != CubeCategory.Chassis)
                    SpawnSmallEffect(cube, chunkId);
                else
                {
                    if (groupLeader == null)
                        groupLeader = cube;

                    counter++;

                    if (counter == groupSize)
                    {
                        SpawnLargeEffect(groupLeader, chunkId, groupSize);
                        groupLeader = null;
                        counter = 0;
                    }
                }
            }

            if (groupLeader != null)
                SpawnLargeEffect(groupLeader, chunkId, counter);
        }
        else
        {
            // Large batches step through in fixed groups, with the last group clipped. For
            // example, 150 cubes give seven groups of 20 and one of 10.
            while (counter < total)
            {
                int count = Mathf.Min(groupSize, total - counter);
                SpawnLargeEffect(cubes[counter], chunkId, count);
                counter += groupSize;
            }
        }
    }

    /// <summary>
    /// Moves buffered damage into the cube's damage and zeroes the buffer, so applying it twice
    /// adds nothing.
    /// </summary>
    void ApplyPendingDamage(Cube cube)
    {
        cube.damage += cube.pendingDamage;
        cube.pendingDamage = 0;
    }

    /// <summary>
    /// Pooled effects start inactive and get a component bound to EffectPool, so they can return to
    /// the pool.
    /// </summary>
    void InitialiseEffect(GameObject effect)
    {
        effect.SetActive(false);

        AutoRecycleBehaviour recycler = effect.AddComponent<AutoRecycleBehaviour>();
        recycler.SetPool(EffectPool);
    }

    void InitialiseLargeEffect(GameObject effect)
    {
        effect.SetActive(false);

        AutoRecycleBehaviour recycler = effect.AddComponent<AutoRecycleBehaviour>();
        recycler.SetPool(EffectPool);

        // Large effects also get a half-second lifetime component.
        DisableAfterTime disabler = effect.AddComponent<DisableAfterTime>();
        disabler.life = 0.5f;
    }

    void SpawnLargeEffect(Cube cube, int chunkId, int count)
    {
        List<ChunkPart> parts = ChunkRepository.GetParts(chunkId);
        Transform chunkTransform = parts[0].rigidbody.transform;

        // The pool is given InitialiseLargeEffect again, so a newly created instance is set up the
        // same way as a preallocated one.
        GameObject effect = EffectPool.Use(LargeEffectPrefab, (Action<Component>)null, InitialiseLargeEffect);
        effect.SetActive(true);

        Transform effectTransform = effect.transform;
        effectTransform.position = CubeGeometry.TransformGridPoint(chunkTransform, cube.Position);

        foreach (Transform child in effectTransform)
        {
            if (child.particleSystem != null)
            {
                // Every child with a particle system is scaled in proportion to the group count,
                // tinted with the cube's colour, and emits one particle per cube in the group.
                child.localScale = Vector3.one * GetEffectScale(count) * 0.6666f;

                Material material = child.particleSystem.renderer.material;
                material.SetColor(StringDecoder.GetString(-62500024), cube.Tint);

                child.particleSystem.Emit(count);
            }
        }
    }

    void SpawnSmallEffect(Cube cube, int chunkId)
    {
        List<ChunkPart> parts = ChunkRepository.GetParts(chunkId);
        Transform chunkTransform = parts[0].rigidbody.transform;

        GameObject effect = EffectPool.Use(SmallEffectPrefab, (Action<Component>)null, InitialiseEffect);
        effect.SetActive(true);

        Transform effectTransform = effect.transform;
        // Position is the cube's grid point rotated by the chunk's rotation and offset by the
        // chunk's position.
        effectTransform.position = chunkTransform.position + chunkTransform.rotation * CubeGeometry.ByteGridToWorld(cube.Position);

        ParticleSystem particles = effect.particleSystem;
        // Simulating from zero with restart set resets a reused effect before it plays again.
        particles.Simulate(0f, true, true);
        particles.Play(true);
    }

    float GetEffectScale(float count)
    {
        return count / 7.1509414e+08f;
    }

    public GameObject SpawnChunkEffect(Vector3 position)
    {
        GameObject effect = EffectPool.Use(EffectPrefabs.MachinePrefab, (Action<Component>)null, InitialiseEffect);
        effect.transform.position = position;
        effect.SetActive(true);

        ParticleSystem particles = effect.particleSystem;
        particles.Simulate(0f, true, true);
        particles.particleSystem.Play(true);

        return effect;
    }

    void OnMachineDisabled(int machineId, string reason)
    {
        // Unknown machine ids are ignored. The explosion runs only while the machine's object
        // still exists, but the spawner is told the machine is disabled either way.
        if (ChunkRepository.HasMachine(machineId))
        {
            GameObject machine = ChunkRepository.GetMachineObject(machineId);

            if (machine != null)
            {
                ChunkRepository.GetBoundsSpawner(machineId).ReleaseSpawned(EffectPool);

                ExplodeMachineCommand command = CommandFactory.CreateWithArgs<ExplodeMachineCommand>(new object[] { machineId });
                command.Execute();
            }

            ChunkSpawner.HandleMachineDisabled(machineId, reason);
        }
    }

    /// <summary>
    /// Per-chunk rebuild state: the task that will run and the cubes it will process.
    /// </summary>
    sealed class PendingTask
    {
        public TaskRoutine task;
        public FasterList<Cube> cubesToAdd;
        public FasterList<Cube> cubesToRemove;

        public PendingTask()
        {
            cubesToAdd = new FasterList<Cube>();
            cubesToRemove = new FasterList<Cube>();
        }
    }
}

/// <summary>
/// Exception type created from a WWW request; the constructor takes the request as its only
/// argument.
/// </summary>
internal sealed class WwwLoadException : Exception
{
    public WwwLoadException(WWW www)
    {
    }
}
