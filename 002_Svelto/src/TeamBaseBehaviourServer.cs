/*
 * A team's base on the server: its team, centre and capture radius (and the wider radius within
 * which an opponent, a player of another team, threatens it). Players found inside during a
 * detection pass are reported with PlayerEntered; EndDetection tells the listeners how many were
 * inside over the pass's time, and when a capture starts (someone is inside) or stops (nobody is).
 */
using System;
using System.Collections.Generic;
using Svelto.IoC;
using UnityEngine;

internal sealed class TeamBaseBehaviourServer : MonoBehaviour
{
    public int teamId;
    public Vector3 center;
    public float radiusSquared;
    public float threateningRadiusSquared;

    public Action<int, int, float> onBaseActivated = delegate { };
    public Action<int> onBaseCaptureStarted = delegate { };
    public Action<int> onBaseCaptureStopped = delegate { };

    [Inject]
    public ChunkRepository Players { private get; set; }

    readonly HashSet<int> _playersInside = new HashSet<int>();
    bool _capturing;

    public float GetThreatningRadiusSquared()
    {
        return threateningRadiusSquared;
    }

    public bool IsPlayerOpponent(int playerId)
    {
        return Players.GetTeamOf(playerId) != teamId;
    }

    public void PlayerEntered(int playerId)
    {
        _playersInside.Add(playerId);
    }

    public void EndDetection(float deltaTime)
    {
        onBaseActivated(teamId, _playersInside.Count, deltaTime);
        bool capturing = _playersInside.Count > 0;
        if (capturing && !_capturing)
            onBaseCaptureStarted(teamId);
        else if (!capturing && _capturing)
            onBaseCaptureStopped(teamId);
        _capturing = capturing;
        _playersInside.Clear();
    }
}
