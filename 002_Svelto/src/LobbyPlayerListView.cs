/*
 * The lobby's list of players: players join and leave it by name and slot, and it closes when
 * the battle starts. It holds the list of the player's team and of the enemy team, and the colours
 * for the player, team mates and enemies, each present or absent.
 */
using System.Collections.Generic;
using UnityEngine;

public class LobbyPlayerListView : MonoBehaviour
{
    readonly Dictionary<int, string> _players = new Dictionary<int, string>();

    internal LobbyTeamList myTeam;
    internal LobbyTeamList enemyTeam;
    public Color mePresentColour, meAbsentColour, teamPresentColour, teamAbsentColour, enemyPresentColour, enemyAbsentColour;

    public void PlayerJoined(string playerName, int slotId)
    {
        _players[slotId] = playerName;
    }

    public void PlayerLeft(string playerName, int slotId)
    {
        _players.Remove(slotId);
    }

    protected virtual void AddPlayer(uint level, string name, string robotName, uint tier, bool isMe, bool isMyTeam, int platoonId)
    {
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}
