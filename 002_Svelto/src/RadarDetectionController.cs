/*
 * Radar detection in the online battle, bound by the online battle root: tells whether a player's
 * radar detection is the first one reported, so that only the first is confirmed.
 */
using System.Collections.Generic;

internal sealed class RadarDetectionController
{
    readonly HashSet<int> _detected = new HashSet<int>();

    public bool IsFirstDetection(int playerId)
    {
        return _detected.Add(playerId);
    }
}
