/*
 * The battle's ISpawnLocator: the object at a grid location of the player's robot, as the
 * robot's chunk storage holds it; and, for the server, which builds no robot, each weapon cube of
 * a model with its weapon's range and damage as the cube type's prefab holds them.
 */
using System.Collections.Generic;
using Svelto.IoC;
using UnityEngine;

internal sealed class SpawnLocator : ISpawnLocator
{
    [Inject]
    public ChunkRepository Machines { private get; set; }

    [Inject]
    public ICubeCatalog CubeCatalog { private get; set; }

    public GameObject FindWeaponObject(Byte3 gridLocation, int playerId)
    {
        return Machines.GetChunkStorage(playerId).GetObjectAtIndex(gridLocation);
    }

    public Dictionary<uint, IWeaponTargetFilter> BuildMachineFromMachineModel(MachineModel model)
    {
        Dictionary<uint, IWeaponTargetFilter> filters = new Dictionary<uint, IWeaponTargetFilter>();
        foreach (CubeOrientationState cube in model.GetCubeMap().GetCubes())
        {
            CubeTypeData cubeType = CubeCatalog.CubeTypeDataOf(new CubeTypeID(cube.Id));
            BaseWeapon weapon = cubeType.prefab.GetComponent<BaseWeapon>();
            if (weapon == null)
                continue;
            filters[cube.Position.GridKey()] = Filter(cubeType.cubeData.weaponCategory, weapon.WeaponStats);
        }
        return filters;
    }

    // What a weapon of that category and those stats can do to a target.
    internal static IWeaponTargetFilter Filter(WeaponCategory category, WeaponInfo stats)
    {
        if (category == WeaponCategory.RailGun)
            return new RailGunWeapon(stats.ProjectileRange, stats.DamageInflicted);
        return new IWeaponTargetFilter(stats.ProjectileRange, 0f, stats.DamageInflicted, category);
    }
}
