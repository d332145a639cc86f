/*
 * Turns a machine's change of group into cube uploads, listener events and registry updates, and
 * handles the loss of a machine. Other code subscribes through paired Add/Remove methods to eight
 * event delegates. ChangeMachineGroup picks which events fire from whether the owning and carrying
 * players are local. On the local player's first hit for a given rigidbody it runs DestroyMachine,
 * which unregisters a machine, raises the other player's score and, for a local machine, runs the
 * lose-game and machine-destroyed commands. The four collaborators arrive by property injection
 * and must be set before the non-listener methods run.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Svelto.DataStructures;
using Svelto.IoC;
using UnityEngine;

/// <summary>Handles hit events towards the players local robot, and invokes the on died event</summary>
sealed class MachineEventDispatcher
{
    /// <summary>
    /// Rigidbodies that have already gone through DestroyMachine, so a repeated hit on the same
    /// body is logged instead of destroying the machine twice.
    /// </summary>
    HashSet<Rigidbody> _registeredBodies = new HashSet<Rigidbody>();
    /// <summary>
    /// Every event starts as an empty lambda, so it can be raised without a null check even with no
    /// subscribers, and removing all listeners still leaves that no-op.
    /// </summary>
    Action<int, int> _onMachineAttached = (_I, _I2) => { };
    Action<int, int> _onMachineMoved = (_I, _I2) => { };
    Action<int> _onMachineDisabled = (_I) => { };
    Action<int, FasterList<Cube>, bool> _onEntitiesAdded = (_I, _list, _b) => { };
    Action<int, int, FasterList<Cube>, bool> _onEntitiesMoved = (_I, _I2, _list, _b) => { };
    Action<int, int, FasterList<Cube>> _onEntitiesMovedWithBodies = (_I, _I2, _list) => { };
    Action<int, FasterList<Cube>> _onBodiesAdded = (_I, _list) => { };
    Action<int, int> _onMachineChanged = (_1, _I2) => {};

    BatchedCubeUploader _machinesFactory;
    ChunkRepository _machineRegistry;
    GameSettings _sceneState;
    CommandFactory _engine;

    #region callbacks

    /// <summary>
    /// Synchronized locks this instance around each += and -=, so concurrent subscriptions to the
    /// same delegate field cannot drop one another; raising the events further down does not take
    /// this lock.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddMachineAttachedListener(Action<int, int> _callback)
    {
        _onMachineAttached += _callback;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveMachineAttachedListener(Action<int, int> _callback)
    {
        _onMachineAttached -= _callback;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddMachineMovedListener(Action<int, int> _callback)
    {
        _onMachineMoved += _callback;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveMachineMovedListener(Action<int, int> _callback)
    {
        _onMachineMoved -= _callback;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddMachineDisabledListener(Action<int> _callback)
    {
        _onMachineDisabled += _callback;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveMachineDisabledListener(Action<int> _callback)
    {
        _onMachineDisabled -= _callback;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddEntitiesAddedListener(Action<int, FasterList<Cube>, bool> _callback)
    {
        _onEntitiesAdded += _callback;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveEntitiesAddedListener(Action<int, FasterList<Cube>, bool> _callback)
    {
        _onEntitiesAdded -= _callback;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddEntitiesMovedListener(Action<int, int, FasterList<Cube>, bool> _callback)
    {
        _onEntitiesMoved += _callback;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveEntitiesMovedListener(Action<int, int, FasterList<Cube>, bool> _callback)
    {
        _onEntitiesMoved -= _callback;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddEntitiesMovedWithBodiesListener(Action<int, int, FasterList<Cube>> _callback)
    {
        _onEntitiesMovedWithBodies += _callback;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveEntitiesMovedWithBodiesListener(Action<int, int, FasterList<Cube>> _callback)
    {
        _onEntitiesMovedWithBodies -= _callback;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddBodiesAddedListener(Action<int, FasterList<Cube>> _callback)
    {
        _onBodiesAdded += _callback;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveBodiesAddedListener(Action<int, FasterList<Cube>> _callback)
    {
        _onBodiesAdded -= _callback;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddMachineChangedListener(Action<int, int> _callback)
    {
        _onMachineChanged += _callback;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveMachineChangedListener(Action<int, int> _callback)
    {
        _onMachineChanged -= _callback;
    }
    #endregion
    /// <summary>
    /// Set by the Svelto injector through [Inject]; the getter is private, so outside code can
    /// supply the dependency but not read it back.
    /// </summary>
    [Inject]
    public BatchedCubeUploader MachineFactory
    {
        private get { return _machinesFactory; }
        set { _machinesFactory = value; }
    }
    
    [Inject]
    public ChunkRepository MachineRegistry
    {
        private get { return _machineRegistry; }
        set { _machineRegistry = value; }
    }
    
    [Inject]
    public GameSettings SceneState
    {
        private get { return _sceneState; }
        set { _sceneState = value; }
    }
    
    [Inject]
    public CommandFactory SpawnCommandFactory
    {
        private get { return _engine; }
        set { _engine = value; }
    }

    public void ChangeMachineGroup(bool _isLocalPlayer, int _playerID, int _carrierPlayerID, Transform _source,
        FasterList<Cube> _voxelPos, FasterList<Cube> _foamPos)
    {
        // Upload happens only when the owning player is local; UploadCubes adds a further check on
        // the carrier.
        if (MachineRegistry.IsLocalPlayer(_playerID))
        {
            UploadCubes(_voxelPos, _playerID, _carrierPlayerID);
        }

        // A local carrier means the cubes are new entities on this side; any other carrier gets
        // them reported as moved from the owner to that carrier.
        if (MachineRegistry.IsLocalPlayer(_carrierPlayerID))
        {
            if (_voxelPos.Count > 0)
                _onEntitiesAdded(_playerID, _voxelPos, _isLocalPlayer);
            // _foamPos may be null and is then skipped, but _voxelPos is read without a check and
            // must not be null; empty lists raise nothing.
            if (_foamPos != null && _foamPos.Count > 0)
                _onBodiesAdded(_playerID, _foamPos);
        }
        else
        {
            if (_voxelPos.Count > 0)
                _onEntitiesMoved(_playerID, _carrierPlayerID, _voxelPos, _isLocalPlayer);
            if (_foamPos != null && _foamPos.Count > 0)
                _onEntitiesMovedWithBodies(_playerID, _carrierPlayerID, _foamPos);
        }

        // Raised on every call, whether or not any cube event fired above.
        _onMachineChanged(_playerID, _carrierPlayerID);
        
        // _source must hold a Rigidbody on itself or a child; the first call for that body
        // destroys the machine and records the body, and later calls for it only log an exception.
        if (_isLocalPlayer)
        {
            Rigidbody rigidbody = _source.GetComponentInChildren<Rigidbody>();
            if (!_registeredBodies.Contains(rigidbody))
            {
                // The carrier id goes into DestroyMachine's _playerID slot and the owner id into
                // _otherPlayerID, so inside that method the machine unregistered is the carrier's
                // and the score goes to the owner.
                DestroyMachine(rigidbody, _carrierPlayerID, _playerID, _source, _voxelPos);
                _registeredBodies.Add(rigidbody);
            } 
            else
                Debug.LogException(new Exception("Already registered hit event before"));
        }
    }

    /// <summary>
    /// Steps run in a fixed order: unregister, disabled event, attached event, score increment,
    /// then the moved event only while the machine is not detached; lose-game handling follows only
    /// for a local machine.
    /// </summary>
    void DestroyMachine(Rigidbody _rigidbody, int _playerID, int _otherPlayerID, Transform _source, FasterList<Cube> _voxelPos)
    {
        MachineRegistry.UnregisterMachine(_playerID);
        _onMachineDisabled(_playerID);
        _onMachineAttached(_playerID, _otherPlayerID);
        MachineRegistry.IncrementScore(_otherPlayerID);

        if (!MachineRegistry.IsDetached(_playerID))
            _onMachineMoved(_playerID, _otherPlayerID);

        if (MachineRegistry.IsLocalPlayer(_playerID))
        {
            Print.LogWarning(StringDecoder.GetString(-62498919));
            LoseGame();
            ReportMachineDestroyed();
        }

        // The machine's stored cubes are appended to _voxelPos, the same list object the caller
        // already passed to the entity events, so a listener that kept that reference sees them as
        // well.
        ChunkStorage storage = MachineRegistry.GetChunkStorage(_playerID);
        HashSet<Cube> cubes = storage.GetCubeSet();
        _voxelPos.AddRange(cubes, cubes.Count);
    }

    void ReportMachineDestroyed()
    {
        // Built through the injected factory and executed at once with nothing chained;
        // DestroyMachine runs LoseGame before this.
        MachineDestroyedCommand command = SpawnCommandFactory.Create<MachineDestroyedCommand>();
        command.Execute();
    }

    void LoseGame()
    {
        LoseGameCommand command = SpawnCommandFactory.CreateWithArgs<LoseGameCommand>(new object[] { LoseType.RobotDestroyed });
        command.Execute();
    }

    /// <summary>
    /// Cubes are submitted unless the other player's machine is detached; an empty list still
    /// reaches SubmitCubes.
    /// </summary>
    void UploadCubes(FasterList<Cube> _voxelPos, int _playerID, int _otherPlayerID)
    {
        if (!MachineRegistry.IsDetached(_otherPlayerID))
            MachineFactory.SubmitCubes(_voxelPos);
    }

    public void HandleMachineDisabled(int _playerID, string _address)
    {
        // Ids the registry does not report as having a machine are ignored, so no disabled event
        // fires for them.
        if (MachineRegistry.HasMachine(_playerID))
        {
            MachineRegistry.UnregisterMachine(_playerID);
            _onMachineDisabled(_playerID);
        }
    }
}
