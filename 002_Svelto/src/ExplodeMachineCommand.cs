/*
 * Blows up one machine by id, and only if the repository still holds that machine. It returns the
 * machine's spawned bounds objects to the pool and plays an explosion effect and sound at the
 * first part's centre of mass. It then broadcasts a signal from the hierarchy root, hands every
 * cube to the destruction controller for view release and effects, and finally destroys the root
 * object. All dependencies arrive through Inject properties and must be set before Execute runs.
 */
using System;
using System.Collections.Generic;
using Svelto.Communication.SignalChain;
using UnityEngine;
using Svelto.IoC;

internal sealed class ExplodeMachineCommand : ICommand
{
    /// <summary>
    /// Stays -1 until the constructor assigns it.
    /// </summary>
    private int machineId = -1;
    private ChunkRepository machines;
    private GameObjectPool pool;
    private ChunkDestructionController explosions;
    private CommandFactory network;
    private IMachineTeleportAudio teleportAudio;

    [Inject]
    internal ChunkRepository Machines
    {
        private get
        {
            return this.machines;
        }
        set
        {
            this.machines = value;
        }
    }

    [Inject]
    internal GameObjectPool Pool
    {
        private get
        {
            return this.pool;
        }
        set
        {
            this.pool = value;
        }
    }

    [Inject]
    internal ChunkDestructionController Explosions
    {
        private get
        {
            return this.explosions;
        }
        set
        {
            this.explosions = value;
        }
    }

    [Inject]
    internal CommandFactory Network
    {
        private get
        {
            return this.network;
        }
        set
        {
            this.network = value;
        }
    }

    [Inject]
    internal IMachineTeleportAudio TeleportAudio
    {
        private get
        {
            return this.teleportAudio;
        }
        set
        {
            this.teleportAudio = value;
        }
    }

    public ExplodeMachineCommand(int machineId)
    {
        this.machineId = machineId;
    }

    public void Execute()
    {
        // An id the repository does not hold is ignored.
        if (this.Machines.HasMachine(this.machineId))
            this.ExplodeMachine(this.machineId);
    }

    private void ExplodeMachine(int machineId)
    {
        Debug.Log(StringDecoder.GetString(-62466168) + machineId);
        ChunkStorage storage = this.Machines.GetChunkStorage(machineId);
        Transform transform1 = this.Machines.GetMachineObject(machineId).transform;
        List<ChunkPart> parts = this.Machines.GetParts(machineId);
        // The root of the machine object's hierarchy is what gets signalled and destroyed, not the
        // machine object itself.
        Transform transform2 = TransformUtility.FindRootGameObject(transform1).transform;
        this.Machines.GetBoundsSpawner(machineId).ReleaseSpawned(this.Pool);
        // Needs at least one part, since the effect spawns at the first part's centre of mass.
        GameObject go = this.Explosions.SpawnChunkEffect(parts[0].rigidbody.worldCenterOfMass);
        this.TeleportAudio.PlayExplodeRobotSound(go);
        SignalChain signalChain = new SignalChain(transform2);
        signalChain.Broadcast<string>(StringDecoder.GetString(-62491822));
        HashSet<Cube> cubes = storage.GetCubeSet();
        // With no cubes, view release and cube effects are skipped entirely.
        if (cubes.Count > 0)
        {
            Svelto.DataStructures.FasterList<Cube> cubeList = new Svelto.DataStructures.FasterList<Cube>(cubes.Count);
            cubeList.AddRange(System.Linq.Enumerable.ToArray<Cube>(cubes));
            this.Explosions.ReleaseCubeViews(cubeList, machineId);
            this.Explosions.SpawnEffects(cubeList, machineId);
        }
        // Destroying the root comes last so the steps above can still reach the hierarchy; Unity
        // performs the destruction at the end of the frame.
        UnityEngine.Object.Destroy((UnityEngine.Object)((UnityEngine.Component)transform2).gameObject);
    }
}
