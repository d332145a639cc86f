/*
 * Spawns a joining player's machine on this side and tells the other connected players about it.
 * Chain supplies the PlayerSnapshot. Execute builds a MachineModel from the snapshot's label,
 * records its bounds and per-player state in the registry, and then exchanges registration
 * messages with every other connected player that has a machine. If any step throws, the joining
 * player's connection is closed and released instead. All collaborators arrive by property
 * injection before Execute.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Svelto.IoC;
using UnityEngine;

sealed class MachineSpawnCommand : CommandBase, ICommand
{
    PlayerSnapshot _snapshot;
    ChunkRepository _machineRegistry;
    INetworkCubeFactory _cubeFactory;
    ICubeCatalog _catalog;
    SpawnPointRegistry _multiblockFactory;
    NetworkEventDispatcher _observer;
    IdPool _networkIndex;
    GameStartCountdown _machineStateRegistry;
    TeamBaseController _machineIdentityService;
    BoundsChecker _boardNumberCounter;
    CommandFactory _engine;
    AutoCollectTrigger _socketDetector;
    CubeTypeDatabase _componentPool;
    ISpawnLocator _predictionBuilder;
    
    /// <summary>
    /// Set through [Inject]; the getters are private, so these dependencies can be supplied from
    /// outside but are read only by this command.
    /// </summary>
    [Inject]
    public ChunkRepository MachineRegistry
    {
        private get { return _machineRegistry; }
        set { _machineRegistry = value; }
    }
    
    [Inject]
    public INetworkCubeFactory CubeFactory
    {
        private get
        {
            return _cubeFactory;
        }
        set { _cubeFactory = value; }
    }
    
    [Inject]
    public ICubeCatalog CubeCatalog
    {
        private get
        {
            return _catalog;
        }
        set { _catalog = value; }
    }
    
    [Inject]
    public SpawnPointRegistry ServerState
    {
        private get { return _multiblockFactory; }
        set { _multiblockFactory = value; }
    }
    
    [Inject]
    public NetworkEventDispatcher EventDispatcher
    {
        private get { return _observer; }
        set { _observer = value; }
    }
    
    [Inject]
    public IdPool PlayerConnections
    {
        private get { return _networkIndex; }
        set { _networkIndex = value; }
    }
    
    [Inject]
    public GameStartCountdown MachineStateRegistry
    {
        private get { return _machineStateRegistry; }
        set { _machineStateRegistry = value; }
    }
    
    [Inject]
    public TeamBaseController MachineIdentityService
    {
        private get { return _machineIdentityService; }
        set { _machineIdentityService = value; }
    }
    
    [Inject]
    public BoundsChecker SpawnTracker
    {
        private get { return _boardNumberCounter; }
        set { _boardNumberCounter = value; }
    }
    
    [Inject]
    public CommandFactory ElementRegistry
    {
        private get { return _engine; }
        set { _engine = value; }
    }
    
    [Inject]
    public AutoCollectTrigger MachineActivator
    {
        private get { return _socketDetector; }
        set { _socketDetector = value; }
    }
    
    [Inject]
    public CubeTypeDatabase ComponentPool
    {
        private get { return _componentPool; }
        set { _componentPool = value; }
    }
    
    [Inject]
    public ISpawnLocator EntityBuilder
    {
        private get { return _predictionBuilder; }
        set { _predictionBuilder = value; }
    }
    
    /// <summary>
    /// An argument of any other type leaves _snapshot null; returning this lets Chain and Execute
    /// be written as one expression.
    /// </summary>
    public ICommand Chain<T>(T a)
    {
        _snapshot = a as PlayerSnapshot;
        return this;
    }

    public void Execute()
    {
        try
        {
            CreateAndInitialize(_snapshot.revision, _snapshot.Position, _snapshot.Rotation, _snapshot.Label, _snapshot.Sequence, _snapshot.TargetPosition);
            // OnPlayerJoined and MarkResetRequested run only after the machine was built and
            // announced without an exception.
            MachineStateRegistry.OnPlayerJoined(_snapshot.revision);
            MachineActivator.MarkResetRequested();
        }
        catch (Exception e)
        {
            // A failure anywhere in construction or announcement drops the player: the error is
            // logged and tracked, then the connection found by the snapshot id is closed and its
            // pool entry released.
            UnityEngine.Debug.LogException(e);
            Analytics.TrackPair("Player construction", e.Message);
            NetworkPlayer networkPlayer = PlayerConnections.GetObject<NetworkPlayer>(_snapshot.revision);
            Network.CloseConnection(networkPlayer, true);
            PlayerConnections.Release<NetworkPlayer>(networkPlayer);
        }
    }

    void CreateAndInitialize(int _playerID, Vector3 _buildPosition, Quaternion _buildRot, string _machineString,
        int _boardNumber, Vector3 _defaultBuildPos)
    {
        Print.Log("Building machine on instance " + _playerID);
        // The label string is the machine description, and the same string later yields the team
        // through GetIndex.
        MachineModel machineModel = MachineCatalog.CreateModel(_machineString);
        
        SpawnTracker.AddBounds(_playerID, machineModel.GetCubeMap().GetCubes());
        
        Dictionary<uint, IWeaponTargetFilter> machinePredictions = EntityBuilder.BuildMachineFromMachineModel(machineModel);

        // The catalog index of the string serves both as the team passed to SetTeam and as the
        // score field of the outgoing snapshot.
        int score = MachineCatalog.GetIndex(_machineString);
        
        // CreateBoard must run before SendRegisterMachineEventToNetwork, which reads the machine
        // string and board number back from the registry.
        CreateBoard(_playerID, machineModel, _machineString, _boardNumber, _buildPosition, _buildRot,
            machinePredictions, score, _defaultBuildPos);

        SendRegisterMachineEventToNetwork(_playerID, score, _buildPosition, _buildRot, _defaultBuildPos);

        DisableSpawnMarker(_playerID);
    }

    void CreateBoard(int _playerID, MachineModel _machineModel, string _machineString, int _boardNumber,
        Vector3 _buildPosition, Quaternion _buildRot, Dictionary<uint, IWeaponTargetFilter> _machinePredictions,
        int _score, Vector3 _defaultBuildPos)
    {
        // Every per-player value is stored first, and RegisterMachine is called last.
        MachineRegistry.SetDefaultBuildPosition(_playerID, _defaultBuildPos);

        MachineRegistry.SetPosition(_playerID, _buildPosition);

        MachineRegistry.SetRotation(_playerID, _buildRot);

        MachineRegistry.ResetMachine(_playerID);

        MachineRegistry.SetMachineModel(_playerID, _machineModel);

        MachineRegistry.SetWeaponFilters(_playerID, _machinePredictions);

        MachineRegistry.SetMachineString(_playerID, _machineString);

        MachineRegistry.SetBoardNumber(_playerID, _boardNumber);

        MachineRegistry.SetTeam(_playerID, _score);

        MachineRegistry.SetFlags(_playerID, new MachineFlags(18));

        MachineRegistry.RegisterMachine(_playerID);
    }

    void DisableSpawnMarker(int _playerID)
    {
        // Only forwards to SendInitialState for this player; it runs after the network
        // registration messages.
        MachineIdentityService.SendInitialState(_playerID);
    }
    
    /// <summary>
    /// For each connection id with a machine, other than the new player, that player is sent
    /// RegisterNewMachine about the new machine and the new player is sent RegisterExistingMachine
    /// about that player's machine. With ids 1, 2 and 3, where 3 is new and all have machines,
    /// players 1 and 2 each get one new-machine message and player 3 gets two existing-machine
    /// messages; a connected id with no machine gets neither.
    /// </summary>
    void SendRegisterMachineEventToNetwork(int _networkPlayerID, int _score, Vector3 _buildPosition,
        Quaternion _buildRot, Vector3 _defaultBuildPos)
    {
        // Built once and sent unchanged to every other player.
        PlayerSnapshot buildingInfo =
            new PlayerSnapshot(_networkPlayerID, _score, _buildPosition, _buildRot,
                MachineRegistry.GetMachineString(_networkPlayerID), MachineRegistry.GetBoardNumber(_networkPlayerID),
                _defaultBuildPos);

        ReadOnlyCollection<int> connectionPlayerIDs = PlayerConnections.GetUsedIds();
        foreach (int playerID in connectionPlayerIDs)
        {
            if (MachineRegistry.HasMachine(playerID))
            {
                if (playerID == _networkPlayerID)
                    continue;
                else
                {
                    EventDispatcher.SendData(NetworkEvents.NetworkEvent.RegisterNewMachine, playerID, buildingInfo);

                    Vector3 position = MachineRegistry.GetPosition(playerID);
                    Quaternion rotation = MachineRegistry.GetRotation(playerID);
                    string machineString = MachineRegistry.GetMachineString(playerID);
                    int boardNumber = MachineRegistry.GetBoardNumber(playerID);
                    int score = MachineRegistry.GetTeamOf(playerID);
        
                    // Each existing machine's prediction ids, transform, string, board number and
                    // team are read from the registry at send time.
                    Dictionary<uint, int> predictionIds = MachineRegistry.GetPredictionIds(playerID);
                    ExistingMachineInfo constructionInfo =
                        new ExistingMachineInfo(predictionIds, playerID, score, position, rotation, machineString,
                            boardNumber);
                    EventDispatcher.SendData(NetworkEvents.NetworkEvent.RegisterExistingMachine, _networkPlayerID, constructionInfo);
                }
            }
        }
    }
}
