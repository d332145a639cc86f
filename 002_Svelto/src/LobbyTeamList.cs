/*
 * One team's list of players in the lobby: a row for each player by name, with level, robot, tier
 * and platoon, and the colour the row is shown in.
 */
using System.Collections.Generic;
using UnityEngine;

internal sealed class LobbyTeamList : MonoBehaviour
{
    internal readonly Dictionary<string, Row> _rows = new Dictionary<string, Row>();

    public void AddPlayer(uint level, string name, string robotName, uint tier, int platoonId)
    {
        _rows[name] = new Row { level = level, robotName = robotName, tier = tier, platoonId = platoonId };
    }

    public void AddPlayer(uint level, string name, Robot robot, uint tier, int platoonId)
    {
        _rows[name] = new Row { level = level, robot = robot, tier = tier, platoonId = platoonId };
    }

    public void SetPlayerColour(string name, Color colour)
    {
        Row row;
        if (_rows.TryGetValue(name, out row))
            row.colour = colour;
    }

    internal sealed class Row
    {
        public uint level;
        public string robotName;
        public Robot robot;
        public uint tier;
        public int platoonId;
        public Color colour = Color.white;
    }
}
