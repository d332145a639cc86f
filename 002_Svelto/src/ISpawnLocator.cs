/*
 * Finds the object of a cube (a weapon, say) at a grid location on a player's robot.
 */
using UnityEngine;

internal interface ISpawnLocator
{
    GameObject FindWeaponObject(Byte3 gridLocation, int playerId);
}
