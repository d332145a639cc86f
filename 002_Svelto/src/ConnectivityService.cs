/*
 * The cubes each robot still holds, by machine id: registered when the robot is spawned; cubes
 * destroyed or cut off from the seat are removed. A robot is destroyed once it has no cube left
 * or its driving seat is gone.
 */
using System.Collections.Generic;
using Svelto.DataStructures;

internal sealed class ConnectivityService
{
    readonly Dictionary<int, HashSet<Cube>> _cubes = new Dictionary<int, HashSet<Cube>>();

    public void RegisterMachine(int machineId, FasterList<Cube> cubes)
    {
        HashSet<Cube> held = new HashSet<Cube>();
        for (int i = 0; i < cubes.Count; i++)
            held.Add(cubes[i]);
        _cubes[machineId] = held;
    }

    public void RemoveCubes(int machineId, FasterList<Cube> destroyedCubes, FasterList<Cube> separatedCubes)
    {
        HashSet<Cube> held;
        if (!_cubes.TryGetValue(machineId, out held))
            return;
        for (int i = 0; i < destroyedCubes.Count; i++)
            held.Remove(destroyedCubes[i]);
        for (int i = 0; i < separatedCubes.Count; i++)
            held.Remove(separatedCubes[i]);
    }

    public bool IsDestroyed(int machineId)
    {
        HashSet<Cube> held;
        if (!_cubes.TryGetValue(machineId, out held))
            return true;
        foreach (Cube cube in held)
        {
            if (cube.GetData().cubeType == CubeTypeID.DrivingSeatCubeID)
                return false;
        }
        return true;
    }
}
