/*
 * The lobby's list of players: players join and leave it by name and slot, and it closes when
 * the battle starts.
 */
using System.Collections.Generic;
using UnityEngine;

public class LobbyPlayerListView : MonoBehaviour
{
    readonly Dictionary<int, string> _players = new Dictionary<int, string>();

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
