/*
 * Tracks the AI minds and path controllers in play and builds new minds on game objects. Minds are
 * created through the factory together with a paired delayed-removal component, but they only join
 * the tracked list through RegisterMind. UnregisterMind drops a mind and runs a removal command
 * keyed by its AI index. The path list feeds PickRandomPathNode, which steers new minds away from
 * paths that tracked minds are already heading along. The static helpers search up the transform
 * hierarchy for an AIMind.
 */
using System.Collections.Generic;
using Svelto.Context;
using Svelto.DataStructures;
using Svelto.IoC;
using UnityEngine;

internal sealed class AIMindManager
{
    List<AIMind> _minds = new List<AIMind>();
    List<PathController> _paths = new List<PathController>();

    [Inject]
    public MonoBehaviourFactory MonoBehaviourFactory { private get; set; }

    [Inject]
    public MachineCubeSpawner CubeSpawner { private get; set; }

    [Inject]
    public CommandFactory CommandFactory { private get; set; }

    [Inject]
    public ChunkRepository ChunkRepository { private get; set; }

    public int GetMindCount()
    {
        return _minds.Count;
    }

    /// <summary>
    /// Copies every tuning value from an existing mind, so the new mind behaves like the template
    /// but runs on its own owner, cube and waypoints.
    /// </summary>
    public AIMind CreateMindFromMind(GameObject owner, Cube cube, FasterList<Transform> waypoints, AIMind template)
    {
        return CreateMind(owner, cube, waypoints, template.maxSpeed, template.maxTurningSpeed, template.largeMachine, template.shootingInfo, template.totalLifeTime, template.respawnAfterStuck, template.respawnDistance);
    }

    public AIMind CreateMindFromBot(GameObject owner, Cube cube, FasterList<Transform> waypoints, AIBot bot, float totalLifeTime, float respawnAfterStuck, float respawnDistance)
    {
        return CreateMind(owner, cube, waypoints, bot.MaxSafeSpeed, bot.MaxTurningSpeed, bot.LargeMachine, bot.ShootingInfo, totalLifeTime, respawnAfterStuck, respawnDistance);
    }

    AIMind CreateMind(GameObject owner, Cube cube, FasterList<Transform> waypoints, float maxSpeed, float maxTurningSpeed, bool largeMachine, AIShootingInfo shootingInfo, float totalLifeTime, float respawnAfterStuck, float respawnDistance)
    {
        // Initialise runs before the tuning fields are assigned, so it cannot rely on maxSpeed,
        // shootingInfo or the lifetime values.
        AIMind mind = MonoBehaviourFactory.Build<AIMind>(() => owner.AddComponent<AIMind>());
        mind.Initialise(cube, waypoints);
        mind.maxSpeed = maxSpeed;
        mind.maxTurningSpeed = maxTurningSpeed;
        mind.largeMachine = largeMachine;
        mind.totalLifeTime = totalLifeTime;
        mind.respawnAfterStuck = respawnAfterStuck;
        mind.respawnDistance = respawnDistance;
        mind.shootingInfo = shootingInfo;

        // The remover gets the same lifetime and respawn values as the mind, plus a reference back
        // to it, so a new setting added to one should usually be added to both.
        RemoveAIAfterDelay remover = MonoBehaviourFactory.Build<RemoveAIAfterDelay>(() => owner.AddComponent<RemoveAIAfterDelay>());
        remover.totalLifeTime = totalLifeTime;
        remover.respawnAfterStuck = respawnAfterStuck;
        remover.respawnDistance = respawnDistance;
        remover.mind = mind;

        // The mind is not registered here; callers must call RegisterMind before it counts in
        // GetMindCount, ContainsMind and path picking.
        return mind;
    }

    /// <summary>
    /// Respawns cubes under the mind's parent from the chunk storage held for its AI index; it
    /// neither unregisters nor destroys the mind.
    /// </summary>
    public void ReturnMindToPool(AIMind mind)
    {
        Transform parent = mind.transform.parent;
        ChunkStorage storage = ChunkRepository.GetChunkStorage(mind.aiIndex);
        CubeSpawner.SpawnCubesAt(parent, storage);
    }

    public void RegisterMind(AIMind mind)
    {
        _minds.Add(mind);
    }

    /// <summary>
    /// Only a mind still in the list triggers RemoveAICommand, so unregistering twice runs the
    /// command once; RegisterMind allows duplicates, and Remove drops only one copy.
    /// </summary>
    public void UnregisterMind(AIMind mind)
    {
        if (_minds.Contains(mind))
        {
            _minds.Remove(mind);

            RemoveAICommand command = CommandFactory.CreateWithArgs<RemoveAICommand>(mind.aiIndex);
            command.Execute();
        }
    }

    public bool ContainsMind(int aiIndex)
    {
        foreach (AIMind mind in _minds)
        {
            if (mind.aiIndex == aiIndex)
                return true;
        }

        return false;
    }

    public void RegisterPath(PathController path)
    {
        _paths.Add(path);
    }

    /// <summary>
    /// Starts from every registered path, removes any path that holds a tracked mind's next node,
    /// then removes paths whose size flag differs from largePath. Example: A (large), B (large) and
    /// C (small), with one mind heading to a node of A; a large request leaves only B. Returns null
    /// when nothing remains.
    /// </summary>
    public PathNode PickRandomPathNode(bool largePath)
    {
        List<PathController> availablePaths = new List<PathController>();
        availablePaths.AddRange(_paths);

        foreach (AIMind mind in _minds)
        {
            if (mind != null && mind.nextPathNode != null)
            {
                PathController usedPath = mind.nextPathNode.pathController;

                if (usedPath != null && availablePaths.Contains(usedPath))
                    availablePaths.Remove(usedPath);
            }
        }

        foreach (PathController path in _paths)
        {
            if (largePath != path.IsLargePath && availablePaths.Contains(path))
                availablePaths.Remove(path);
        }

        if (availablePaths.Count > 0)
        {
            // Random.Range with int arguments excludes the upper bound, so both indices stay
            // inside the list and the node array.
            PathController chosenPath = availablePaths[Random.Range(0, availablePaths.Count)];
            return chosenPath.nodes[Random.Range(0, chosenPath.nodes.Length)];
        }

        return null;
    }

    public static bool HasMindAncestor(Transform transform)
    {
        return FindMindAncestor(transform) != null;
    }

    /// <summary>
    /// The starting transform is tested first, then each parent up to the root.
    /// </summary>
    public static Transform FindMindAncestor(Transform transform)
    {
        for (; transform != null; transform = transform.parent)
        {
            if (transform.GetComponent<AIMind>() != null)
                return transform;
        }

        return null;
    }
}
