/*
 * The lobby's list of players: players join and leave it by name and slot, and it closes when
 * the battle starts. It holds the list of the player's team and of the enemy team, and the colours
 * for the player, team mates and enemies, each present or absent. It hands itself to the lobby's
 * player list presenter when the scene starts. A player who joins is added to the list of its team,
 * as the battle knows it: its name (also its robot's), whether it is the player, and its team; the
 * battle holds no level, tier or platoon of a player.
 */
using System.Collections.Generic;
using Svelto.IoC;
using UnityEngine;

public class LobbyPlayerListView : MonoBehaviour
{
    internal readonly Dictionary<int, string> _players = new Dictionary<int, string>();

    [Inject]
    internal LobbyPlayerListPresenter Presenter { private get; set; }
    [Inject]
    internal ChunkRepository Players { private get; set; }

    void Start()
    {
        Presenter.AddPlayerView(this);
    }

    internal LobbyTeamList myTeam;
    internal LobbyTeamList enemyTeam;
    public Color mePresentColour, meAbsentColour, teamPresentColour, teamAbsentColour, enemyPresentColour, enemyAbsentColour;

    public void PlayerJoined(string playerName, int slotId)
    {
        _players[slotId] = playerName;
        AddPlayer(0, playerName, playerName, 0, Players.IsLocalPlayer(slotId), Players.IsAlly(slotId), 0);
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
