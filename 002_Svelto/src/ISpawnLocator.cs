/*
 * Finds the object of a cube (a weapon, say) at a grid location on a player's robot, and builds
 * what each weapon of a robot's model can do to a target, by the weapon's grid key.
 */
using System.Collections.Generic;
using UnityEngine;

internal interface ISpawnLocator
{
    GameObject FindWeaponObject(Byte3 gridLocation, int playerId);

    Dictionary<uint, IWeaponTargetFilter> BuildMachineFromMachineModel(MachineModel model);
}
