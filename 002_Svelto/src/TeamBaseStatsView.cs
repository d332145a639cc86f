/*
 * The team bases' capture state on the HUD: the value shown for the player's team's base and for
 * the enemy's. It hands itself to the team stats presenter when built.
 */
using Svelto.IoC;
using UnityEngine;

internal sealed class TeamBaseStatsView : MonoBehaviour
{
    internal float _myTeamValue;
    internal float _enemyTeamValue;

    [Inject]
    internal TeamStatsPresenter Presenter { private get; set; }

    void Start()
    {
        Presenter.SetStatsView(this);
    }

    public void UpdateStats(bool myTeam, float value)
    {
        if (myTeam)
            _myTeamValue = value;
        else
            _enemyTeamValue = value;
    }
}
