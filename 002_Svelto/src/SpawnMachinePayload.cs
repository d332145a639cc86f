/*
 * What a remote robot is spawned from: its machine and owner ids, its cubes (count per cube
 * type id), where and how it is placed, its name and one further spawn value.
 */
using System.Collections.Generic;
using UnityEngine;

internal sealed class SpawnMachinePayload
{
    public int MachineId;
    public int OwnerId;
    public Dictionary<uint, int> CubeData;
    public Vector3 Position;
    public Quaternion Rotation;
    public string MachineName;
    public int Extra;
}
