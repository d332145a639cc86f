/*
 * A team's base on the server: its team, centre and capture radius (and the wider radius within
 * which an opponent threatens it), and the players of its team. Players found inside during a
 * detection pass are reported with PlayerEntered; EndDetection tells the listeners when a capture
 * starts (someone is inside) or stops (nobody is).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

internal sealed class TeamBaseBehaviourServer : MonoBehaviour
{
    public int teamId;
    public Vector3 center;
    public float radiusSquared;
    public float threateningRadiusSquared;
    public List<int> teamPlayers = new List<int>();

    public Action<int, int, float> onBaseActivated = delegate { };
    public Action<int> onBaseCaptureStarted = delegate { };
    public Action<int> onBaseCaptureStopped = delegate { };

    readonly HashSet<int> _playersInside = new HashSet<int>();
    bool _capturing;

    public float GetThreatningRadiusSquared()
    {
        return threateningRadiusSquared;
    }

    public bool IsPlayerOpponent(int playerId)
    {
        return !teamPlayers.Contains(playerId);
    }

    public void PlayerEntered(int playerId)
    {
        _playersInside.Add(playerId);
    }

    public void EndDetection(float deltaTime)
    {
        bool capturing = _playersInside.Count > 0;
        if (capturing && !_capturing)
            onBaseCaptureStarted(teamId);
        else if (!capturing && _capturing)
            onBaseCaptureStopped(teamId);
        _capturing = capturing;
        _playersInside.Clear();
    }
}
