/*
 * Plays a teleport-in effect for a machine's cubes once they load. For each load message about a
 * machine that is not hidden, it copies the machine's cube set, creates a transition object from
 * the machine's transform and shuffles the cube indices. A per-frame coroutine then reveals the
 * cubes in that random order while teleport audio plays. Collaborators arrive through Svelto
 * injection into properties whose setters are public.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Svelto.IoC;

internal sealed class MachineCubeSpawner
{
    /// <summary>
    /// Set by the injection container; the private getter means only this class reads the
    /// dependency.
    /// </summary>
    [Inject]
    public IMachineTeleportAudio TeleportAudio
    {
        private get
        {
            return teleportAudio;
        }
        set
        {
            teleportAudio = value;
        }
    }
    [Inject]
    public IEditorCubeFactory EditorCubeFactory
    {
        private get
        {
            return editorCubeFactory;
        }
        set
        {
            editorCubeFactory = value;
        }
    }
    [Inject]
    public ISimulationCubeFactory SimulationCubeFactory
    {
        private get
        {
            return simulationCubeFactory;
        }
        set
        {
            simulationCubeFactory = value;
        }
    }
    [Inject]
    public EventBroadcaster CubeRegistry
    {
        private get
        {
            return cubeRegistry;
        }
        set
        {
            cubeRegistry = value;
        }
    }
    [Inject]
    public ChunkRepository CubeQuery
    {
        private get
        {
            return cubeQuery;
        }
        set
        {
            cubeQuery = value;
        }
    }
    public GameObject MachinePrefab;
    public float TransitionTime;
    public float SpeedMultiplier = 1f;
    private IMachineTeleportAudio teleportAudio;
    private IEditorCubeFactory editorCubeFactory;
    private ISimulationCubeFactory simulationCubeFactory;
    private EventBroadcaster cubeRegistry;
    private ChunkRepository cubeQuery;
    public void HandleCubesLoaded()
    {
        // The message text is ignored and only the machine id is used; hidden machines get no
        // effect.
        CubeRegistry.AddMessageListener(delegate(int machineId, string message)
        {
            if (!CubeQuery.IsMachineHidden(machineId))
            {
                ChunkStorage storage = CubeQuery.GetChunkStorage(machineId);
                GameObject machineObject = CubeQuery.GetMachineObject(machineId);
                SpawnCubesAt(machineObject.transform, storage);
            }
            return;
        });
    }
    public void SpawnCubesAt(Transform target, ChunkStorage storage)
    {
        // Copies the set into a list so cubes can be picked by shuffled index.
        List<Cube> cubes = new List<Cube>(storage.GetCubeSet());
        GameObject transitionObject = TransformUtility.CreateTransitionObject(target);
        ShuffleAndReveal(cubes, transitionObject.transform, storage);
    }
    private void ShuffleAndReveal(List<Cube> cubes, Transform parent, ChunkStorage storage)
    {
        int count = cubes.Count;
        // Starts as the identity order 0..count-1 and is permuted in place, so each cube is
        // revealed exactly once.
        int[] order = new int[count];
        for (int i = 0; i < count; i++)
        {
            order[i] = i;
        }
        Shuffle(ref order, count);
        TaskRunner.Instance.Run(RevealCubes(cubes, count, order, parent, storage));
        PlayTeleportAudio(count, parent);
    }
    private IEnumerator RevealCubes(List<Cube> cubes, int cubeCount, int[] order, Transform parent, ChunkStorage storage)
    {
        ChunkMeshUpdater meshUpdater = parent.GetComponentInChildren<ChunkMeshUpdater>();
        Svelto.DataStructures.FasterList<Cube> updatedCubes = new Svelto.DataStructures.FasterList<Cube>();
        float startTime = Time.time;
        // Progress reaches 1 after SpeedMultiplier seconds. With SpeedMultiplier 2 and 100 cubes,
        // 0.5 s in gives progress 0.25 and 25 cubes revealed.
        float step = 1f / SpeedMultiplier;
        float progress = 0f;
        int cursor = 0;
        int revealCount = 0;
        // Ends once every cube is shown, or at once if the parent has no ChunkMeshUpdater; with
        // zero cubes the loop is skipped.
        while (cursor < cubeCount && meshUpdater != null)
        {
            progress = Mathf.Clamp01((Time.time - startTime) * step);
            revealCount = (int)(progress * cubeCount);
            // Holds only the cubes revealed this frame, so the mesh updater receives just the new
            // batch.
            updatedCubes.Clear();
            while (cursor < revealCount)
            {
                Cube currentCube = cubes[order[cursor]];
                updatedCubes.Add(currentCube);
                currentCube.GetView().visible = true;
                currentCube.GetView().Refresh();
                // Any separate object stored at the cube's position is destroyed as soon as the
                // cube itself is shown.
                GameObject spawnedCube = storage.GetObjectAtIndex(currentCube.Position);
                if (spawnedCube != null)
                {
                    Object.Destroy(spawnedCube);
                }
                cursor++;
            }
            meshUpdater.UpdateCubes(updatedCubes);
            yield return null;
        }
        // After the reveal, a signal is broadcast through the transition object's chain, and then
        // the transition object is destroyed.
        Svelto.Communication.SignalChain.SignalChain signalChain = new Svelto.Communication.SignalChain.SignalChain(parent);
        signalChain.Broadcast<string>("打开解析终端");
        Object.Destroy(parent.gameObject);
    }
    private void Shuffle(ref int[] order, int count)
    {
        for (int i = count - 1; i > 0; i--)
        {
            // Unity's integer Range excludes its upper bound, so j is always below i and each
            // position is swapped with a strictly earlier one.
            int j = UnityEngine.Random.Range(0, i);
            int temp = order[j];
            order[j] = order[i];
            order[i] = temp;
        }
    }
    private void PlayTeleportAudio(int count, Transform target)
    {
        // Audio starts only when there is at least one cube, and the cube count is passed on to
        // PlayAudio.
        if (count > 0)
        {
            TaskRunner.Instance.Run(TeleportAudio.PlayAudio(0f, true, count, target.gameObject));
        }
    }
}
