/*
 * One enemy-list row of the battle HUD: the player id it stands for, with the robot's instance
 * number and vehicle type, and the damage dealt to that player so far.
 */
using UnityEngine;

public sealed class HUDPlayerIDWidget : MonoBehaviour
{
    internal int playerId;
    internal int instanceNum;
    internal int vehicleType;
    internal int totalDamage;

    public void InitHUDPlayerIDWidget(int id, int instance, int vehicle)
    {
        playerId = id;
        instanceNum = instance;
        vehicleType = vehicle;
        totalDamage = 0;
    }

    // A forced amount replaces the total; any other adds to it.
    public void AddDamage(int amount, bool force)
    {
        totalDamage = force ? amount : totalDamage + amount;
    }
}
