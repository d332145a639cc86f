/*
 * The players behind the machines in play, by machine id: the local player, each player's name,
 * team and board number, whether its machine is registered, the machine's root object, model,
 * remote inputs, weapon filters (by weapon cell), weapon raycaster and the spawner of its collider
 * fragments.
 * The weapons ask it who fired, whose robot was hit and whether shooter and target are allies.
 */
using System.Collections.Generic;
using UnityEngine;

internal sealed partial class ChunkRepository
{
    private int localPlayerId = -1;
    private readonly Dictionary<int, string> playerNames = new Dictionary<int, string>();
    private readonly Dictionary<int, int> teams = new Dictionary<int, int>();
    private readonly HashSet<int> registeredMachines = new HashSet<int>();
    private readonly Dictionary<int, int> boardNumbers = new Dictionary<int, int>();
    private readonly Dictionary<int, List<MachineInputWrapperRemoteClient>> remoteInputs = new Dictionary<int, List<MachineInputWrapperRemoteClient>>();
    private readonly Dictionary<int, GameObject> machineObjects = new Dictionary<int, GameObject>();
    private readonly Dictionary<int, MachineModel> machineModels = new Dictionary<int, MachineModel>();
    private readonly Dictionary<int, Dictionary<uint, IWeaponTargetFilter>> weaponFilters = new Dictionary<int, Dictionary<uint, IWeaponTargetFilter>>();
    private readonly Dictionary<int, WeaponRaycast> weaponRaycasts = new Dictionary<int, WeaponRaycast>();
    private readonly Dictionary<int, BoundsColliderSpawner> boundsSpawners = new Dictionary<int, BoundsColliderSpawner>();

    public void SetLocalPlayerId(int machineId)
    {
        localPlayerId = machineId;
    }

    public int GetLocalPlayerId()
    {
        return localPlayerId;
    }

    public bool HasLocalPlayer()
    {
        return localPlayerId != -1;
    }

    public bool IsLocalPlayer(int machineId)
    {
        return machineId == localPlayerId;
    }

    public bool IsLocalPlayerDead()
    {
        return !HasMachine(localPlayerId);
    }

    public void SetPlayerName(int machineId, string name)
    {
        playerNames[machineId] = name;
    }

    public string GetPlayerName(int machineId)
    {
        string name;
        return playerNames.TryGetValue(machineId, out name) ? name : null;
    }

    // A player is in the battle from its robot's spawn until it leaves, when its name is removed.
    public bool IsPlayerOnline(string name)
    {
        return playerNames.ContainsValue(name);
    }

    public void SetTeam(int machineId, int team)
    {
        teams[machineId] = team;
    }

    public void RemoveTeam(int machineId)
    {
        teams.Remove(machineId);
    }

    public int GetTeamOf(int machineId)
    {
        int team;
        return teams.TryGetValue(machineId, out team) ? team : -1;
    }

    public bool IsAlly(int machineId)
    {
        return GetTeamOf(machineId) == GetTeamOf(localPlayerId);
    }

    public void SetMachineObject(int machineId, GameObject machine)
    {
        machineObjects[machineId] = machine;
    }

    public GameObject GetMachineObject(int machineId)
    {
        return machineObjects[machineId];
    }

    public List<int> GetPlayerIDs()
    {
        return new List<int>(machineObjects.Keys);
    }

    public bool IsMachineHidden(int machineId)
    {
        return !machineObjects[machineId].activeSelf;
    }

    public void RegisterMachine(int machineId)
    {
        registeredMachines.Add(machineId);
    }

    public void UnregisterMachine(int machineId)
    {
        registeredMachines.Remove(machineId);
    }

    public bool HasMachine(int machineId)
    {
        return registeredMachines.Contains(machineId);
    }

    public bool HasMachine(GameObject machine)
    {
        return GetMachineId(machine) != -1;
    }

    public int GetMachineId(GameObject machine)
    {
        foreach (KeyValuePair<int, GameObject> pair in machineObjects)
        {
            if (pair.Value == machine)
                return pair.Key;
        }
        return -1;
    }

    public void SetMachineModel(int machineId, MachineModel model)
    {
        machineModels[machineId] = model;
    }

    public MachineModel GetMachineModel(int machineId)
    {
        return machineModels[machineId];
    }

    public void SetWeaponFilters(int machineId, Dictionary<uint, IWeaponTargetFilter> filters)
    {
        weaponFilters[machineId] = filters;
    }

    public Dictionary<uint, IWeaponTargetFilter> GetWeaponFilters(int machineId)
    {
        return weaponFilters[machineId];
    }

    public void SetWeaponRaycast(int machineId, WeaponRaycast raycast)
    {
        weaponRaycasts[machineId] = raycast;
    }

    public WeaponRaycast GetWeaponRaycast(int machineId)
    {
        return weaponRaycasts[machineId];
    }

    public void RemovePlayerName(int machineId)
    {
        playerNames.Remove(machineId);
    }

    public void RemoveMachineObject(int machineId)
    {
        machineObjects.Remove(machineId);
    }

    public void RemoveWeaponFilters(int machineId)
    {
        weaponFilters.Remove(machineId);
    }

    public void RemoveWeaponRaycast(int machineId)
    {
        weaponRaycasts.Remove(machineId);
    }

    public void RemoveChunkStorage(int machineId)
    {
        storages.Remove(machineId);
    }

    public void RemoveParts(int machineId)
    {
        parts.Remove(machineId);
    }

    public void SetBoundsSpawner(int machineId, BoundsColliderSpawner spawner)
    {
        boundsSpawners[machineId] = spawner;
    }

    public BoundsColliderSpawner GetBoundsSpawner(int machineId)
    {
        return boundsSpawners[machineId];
    }

    public void SetBoardNumber(int machineId, int boardNumber)
    {
        boardNumbers[machineId] = boardNumber;
    }

    public int GetBoardNumber(int machineId)
    {
        return boardNumbers[machineId];
    }

    public void RemoveMachineModel(int machineId)
    {
        machineModels.Remove(machineId);
    }

    public void RemoveBoundsSpawner(int machineId)
    {
        boundsSpawners.Remove(machineId);
    }

    public void RemoveBoardNumber(int machineId)
    {
        boardNumbers.Remove(machineId);
    }

    public void SetRemoteInputs(int machineId, List<MachineInputWrapperRemoteClient> inputs)
    {
        remoteInputs[machineId] = inputs;
    }

    public void RemoveRemoteInputs(int machineId)
    {
        remoteInputs.Remove(machineId);
    }
}
