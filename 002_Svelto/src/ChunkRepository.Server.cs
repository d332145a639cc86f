/*
 * What the battle server keeps of each player's robot, which it never builds as an object: where
 * it spawns by default, the position, rotation and angular velocity its client last reported, the
 * machine string it was built from and its flags; the players still in the match (their robot's
 * model is kept) and those whose robot is in play; and an id for each weapon cell, which the
 * players who join later get with the robot.
 */
using System.Collections.Generic;
using UnityEngine;

internal sealed partial class ChunkRepository
{
    private readonly Dictionary<int, Vector3> defaultBuildPositions = new Dictionary<int, Vector3>();
    private readonly Dictionary<int, Vector3> positions = new Dictionary<int, Vector3>();
    private readonly Dictionary<int, Quaternion> rotations = new Dictionary<int, Quaternion>();
    private readonly Dictionary<int, Vector3> angularVelocities = new Dictionary<int, Vector3>();
    private readonly Dictionary<int, string> machineStrings = new Dictionary<int, string>();
    private readonly Dictionary<int, MachineFlags> machineFlags = new Dictionary<int, MachineFlags>();

    public void SetDefaultBuildPosition(int machineId, Vector3 position)
    {
        defaultBuildPositions[machineId] = position;
    }

    public void SetPosition(int machineId, Vector3 position)
    {
        positions[machineId] = position;
    }

    public void SetRotation(int machineId, Quaternion rotation)
    {
        rotations[machineId] = rotation;
    }

    public Quaternion GetRotation(int machineId)
    {
        GameObject machine;
        return machineObjects.TryGetValue(machineId, out machine) ? machine.transform.rotation : rotations[machineId];
    }

    public void SetAngularVelocity(int machineId, Vector3 angularVelocity)
    {
        angularVelocities[machineId] = angularVelocity;
    }

    public void RemovePlacement(int machineId)
    {
        defaultBuildPositions.Remove(machineId);
        positions.Remove(machineId);
        rotations.Remove(machineId);
        angularVelocities.Remove(machineId);
    }

    public void SetMachineString(int machineId, string machineString)
    {
        machineStrings[machineId] = machineString;
    }

    public string GetMachineString(int machineId)
    {
        return machineStrings[machineId];
    }

    public void SetFlags(int machineId, MachineFlags flags)
    {
        machineFlags[machineId] = flags;
    }

    public void RemoveSpawnData(int machineId)
    {
        machineStrings.Remove(machineId);
        machineFlags.Remove(machineId);
    }

    // A robot spawned again starts with no shots behind it.
    public void ResetMachine(int machineId)
    {
        fireRateTrackers.Remove(machineId);
    }

    public List<int> GetActiveIds()
    {
        return new List<int>(registeredMachines);
    }

    public ICollection<int> GetAllIds()
    {
        return machineModels.Keys;
    }

    public Dictionary<uint, int> GetPredictionIds(int machineId)
    {
        Dictionary<uint, int> ids = new Dictionary<uint, int>();
        foreach (uint gridKey in weaponFilters[machineId].Keys)
            ids[gridKey] = ids.Count;
        return ids;
    }
}
