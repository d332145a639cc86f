/*
 * The rules that pick which cubes a hit damages: a hit on the driving seat goes to a random cube
 * instead; damage spreads from the hit cube to neighbouring cubes (upwards first for weapon
 * damage, downwards first for damage passed to the chassis). A result holds the robot's body and
 * each damaged cube's health left. Applying a hit lets the robot's shields absorb it first, and
 * leaves the cube with the health left.
 */
using System.Collections.Generic;
using Svelto.IoC;
using UnityEngine;

internal sealed class CubeDamageSelector
{
    static readonly Byte3[] UpFirst = { new Byte3(0, 1, 0), new Byte3(1, 0, 0), new Byte3(0, 0, 1), new Byte3(255, 0, 0), new Byte3(0, 0, 255), new Byte3(0, 255, 0) };
    static readonly Byte3[] DownFirst = { new Byte3(0, 255, 0), new Byte3(1, 0, 0), new Byte3(0, 0, 1), new Byte3(255, 0, 0), new Byte3(0, 0, 255), new Byte3(0, 1, 0) };

    [Inject]
    public ChunkRepository Machines { private get; set; }

    [Inject]
    public ShieldChargeRegistry Shields { private get; set; }

    public sealed class DamageContext
    {
        public float Impact;
        public int RawDamage;
        public int DamageKind;
        public int Absorbed;
    }

    public bool IsDrivingSeat(CubeTypeID cubeType)
    {
        return cubeType == CubeTypeID.DrivingSeatCubeID;
    }

    public Cube PickRandomCube(HashSet<Cube> cubes)
    {
        if (cubes.Count == 0)
            return null;
        int index = Random.Range(0, cubes.Count);
        foreach (Cube cube in cubes)
        {
            if (index-- == 0)
                return cube;
        }
        return null;
    }

    public Cube FindTarget(Cube cube, bool passToTop, HashSet<Cube> visited, HashSet<Cube> cubes)
    {
        Byte3[] offsets = passToTop ? UpFirst : DownFirst;
        for (int i = 0; i < offsets.Length; i++)
        {
            Byte3 position = new Byte3((byte)(cube.Position.x + offsets[i].x), (byte)(cube.Position.y + offsets[i].y), (byte)(cube.Position.z + offsets[i].z));
            foreach (Cube candidate in cubes)
            {
                if (candidate.Position.Equals(position) && !visited.Contains(candidate))
                    return candidate;
            }
        }
        return null;
    }

    public PlayerBodyData CreateDamageResult(int playerId, Dictionary<Cube, int> healthLeft)
    {
        PlayerBodyData result = new PlayerBodyData();
        result.Body = Machines.GetParts(playerId)[0].rigidbody;
        result.Counts = healthLeft;
        return result;
    }

    public PlayerBodyData ApplyDamage(int playerId, Cube cube, int damage, bool isSplash, float serverTime, int shooterId)
    {
        DamageContext context = new DamageContext();
        context.Impact = serverTime;
        context.RawDamage = damage;
        context.DamageKind = shooterId;
        Shields.AbsorbHit(playerId, cube, context);
        cube.Health = Mathf.Max(0, cube.Health - (damage - context.Absorbed));
        Dictionary<Cube, int> healthLeft = new Dictionary<Cube, int>();
        healthLeft.Add(cube, cube.Health);
        return CreateDamageResult(playerId, healthLeft);
    }
}
