/*
 * The team bases' capture state on the HUD: the value shown for the player's team's base and for
 * the enemy's.
 */
using UnityEngine;

internal sealed class TeamBaseStatsView : MonoBehaviour
{
    float _myTeamValue;
    float _enemyTeamValue;

    public void UpdateStats(bool myTeam, float value)
    {
        if (myTeam)
            _myTeamValue = value;
        else
            _enemyTeamValue = value;
    }
}
