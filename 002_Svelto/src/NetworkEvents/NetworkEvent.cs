/*
 * Network event codes covering lobby, server and room connection, server lifecycle, machines,
 * input, combat, game timing, team bases, pings and spotting. Implicit values run from 0 to 51.
 */
namespace NetworkEvents {
    
    
    public enum NetworkEvent {
        
        /// <summary>
        /// Connection states take 0 to 14. OnDisconnectingFromRoom at 12 comes before
        /// OnConnectedToRoom at 13, so room events are not in connect-then-disconnect order.
        /// </summary>
        OnFailedToConnectToMasterServer,
        OnConnectingToLobbyServer,
        OnConnectedToLobbyServer,
        OnDisconnectingFromLobbyServer,
        OnDisconnectedFromLobbyServer,
        OnConnectingToServer,
        OnConnectedToServer,
        OnFailedToConnectToServer,
        OnConnectionLost,
        OnDisconnectingFromServer,
        OnDisconnectedFromServer,
        OnConnectingToRoom,
        OnDisconnectingFromRoom,
        OnConnectedToRoom,
        OnDisconnectedFromRoom,
        /// <summary>
        /// Server start and stop, then player connect and disconnect, occupy 15 to 18.
        /// </summary>
        OnServerStarted,
        OnServerStopped,
        OnPlayerConnectedToServer,
        OnPlayerDisconnectedFromServer,
        /// <summary>
        /// Machine registration and destruction take 19 to 21, and the input events that follow
        /// take 22 to 24.
        /// </summary>
        RegisterNewMachine,
        RegisterExistingMachine,
        MachineDestroyed,
        InstantiatePlayerInput,
        OnPlayerInputChanged,
        OnServerReceivedInputChange,
        ClientUnregistered,
        OnClientExitWorld,
        /// <summary>
        /// Combat events run from FireWeapon at 27 to FireMiss at 31.
        /// </summary>
        FireWeapon,
        FireWeaponEffect,
        RailGunState,
        DestroyCube,
        FireMiss,
        CurrentGameTime,
        EndGame,
        GameWon,
        GameLost,
        RequestFirstRadarDetection,
        ConfirmFirstRadarDetection,
        PlayerThreateningBase,
        TimeToGameStart,
        /// <summary>
        /// Team base events occupy 40 to 46.
        /// </summary>
        TeamBaseState,
        TeamBaseCaptureStart,
        TeamBaseCaptureReset,
        TeamBaseCaptureStop,
        TeamBaseSectionComplete,
        TeamBaseFinalSectionComplete,
        TeamBaseInitialise,
        /// <summary>
        /// Ping, warning and spotting events close the list at 47 to 51. A member added after them
        /// leaves every earlier value unchanged.
        /// </summary>
        GetClientPings,
        SetClientPing,
        WarnPlayer,
        EnemySpotted,
        RemoteEnemySpotted,
    }
}
