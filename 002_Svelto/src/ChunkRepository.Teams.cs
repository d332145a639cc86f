/*
 * The battle's questions about players by team: whether a player is an enemy of the local player,
 * and who plays in a team.
 */
using System.Collections.Generic;
using UnityEngine;

internal sealed partial class ChunkRepository
{
    public bool IsEnemy(int machineId)
    {
        return !IsAlly(machineId);
    }

    public List<int> GetTeamMembers(int team)
    {
        List<int> members = new List<int>();
        foreach (KeyValuePair<int, int> pair in teams)
        {
            if (pair.Value == team)
                members.Add(pair.Key);
        }
        return members;
    }
}
