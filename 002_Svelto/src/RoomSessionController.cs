using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using PlayerIOClient;
using Svelto.Context;
using Svelto.IoC;
using Svelto.ServiceLayer;
using Svelto.Tasks;
using UnityEngine;

/// <summary>
/// Keeps the lobby session with the server: connecting, joining and leaving the matchmaking room,
/// room population statistics, battle start and reconnection after a lost connection.
/// </summary>
internal sealed class RoomSessionController : ControllerBase, IWaitForFrameworkDestruction
{
    public Action<string>   OnUserIdentified = delegate { };
    public Action<int, int> OnProgressReceived = delegate { };
    public Action<bool>     OnConnectionStateChanged = delegate { };

    const int TIER_COUNT = 10;

    static DateTime                _loginTime = DateTime.MinValue; //The time at which the last battle started

    GameConnection                 _connection;                  //used for actual connection
    float                          _reconnectDelay = 3f;
    bool                           _leaveRequested;
    bool                           _joinRequested;
    float                          _roomCheckInterval = 30f;
    float                          _roomListInterval = 5f;
    TaskRoutine                    _timeSyncRoutine;
    TaskRoutine                    _roomListRoutine;
    ConnectionState                _state = ConnectionState.Idle;
    bool                           _reconnect;
    Action                         _onDisconnected = delegate { };
    Action                         _onConnected;

    IServiceRequestFactory         _serviceRequestFactory;
    GameStateService               _scoreReceiverService;
    GameSettings                   _lobbyContextService;
    CommandFactory                 _injector;
    BattleCountdownController      _lobbyViewService;
    ElapsedSecondsTimer            _matchmaking;
    GuiScreenManager               _gui;
    PlatoonSession                 _credentials;
    FriendManager                  _connections;
    RoomJoiner                     _timeSync;
    IRobotTier                     _botTierService;
    GarageController               _lifecycle;

    /// <summary>
    /// Called whenever the connection to the server is lost.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void SubscribeDisconnected(Action a)
    {
        _onDisconnected += a;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UnsubscribeDisconnected(Action a)
    {
        _onDisconnected -= a;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    void AddOnSimReturnOneShot(Action a)
    {
        _onConnected += a;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    void RemoveOnSimReturnOneShot(Action a)
    {
        _onConnected -= a;
    }

    [Inject]
    public IServiceRequestFactory RequestFactory
    {
        private get { return _serviceRequestFactory; }
        set { _serviceRequestFactory = value; }
    }

    [Inject]
    public GameStateService ScoreReceiverService
    {
        private get { return _scoreReceiverService; }
        set { _scoreReceiverService = value; }
    }

    [Inject]
    public GameSettings LobbyContextService
    {
        private get { return _lobbyContextService; }
        set { _lobbyContextService = value; }
    }

    [Inject]
    public CommandFactory Injector
    {
        private get { return _injector; }
        set { _injector = value; }
    }

    [Inject]
    public BattleCountdownController LobbyViewService
    {
        private get { return _lobbyViewService; }
        set { _lobbyViewService = value; }
    }

    [Inject]
    public ElapsedSecondsTimer Matchmaking
    {
        private get { return _matchmaking; }
        set { _matchmaking = value; }
    }

    [Inject]
    public GuiScreenManager Gui
    {
        private get { return _gui; }
        set { _gui = value; }
    }

    [Inject]
    public PlatoonSession Credentials
    {
        private get { return _credentials; }
        set { _credentials = value; }
    }

    [Inject]
    public FriendManager Connections
    {
        private get { return _connections; }
        set { _connections = value; }
    }

    [Inject]
    public RoomJoiner TimeSync
    {
        private get { return _timeSync; }
        set { _timeSync = value; }
    }

    [Inject]
    public IRobotTier BotTierService
    {
        private get { return _botTierService; }
        set { _botTierService = value; }
    }

    [Inject]
    internal GarageController Lifecycle
    {
        private get { return _lifecycle; }
        set { _lifecycle = value; }
    }

    #region Setup
    public void OnDependenciesInjected()
    {
        LobbyViewService.RankedState = this;
        Lifecycle.AddCancelListener(InitFromServer);
    }

    public void OnFrameworkDestroyed()
    {
        if (_timeSyncRoutine != null)
        {
            _timeSyncRoutine.Stop();
            _timeSyncRoutine = null;
        }

        StopRoomListUpdates();
        ReleaseConnection();

        Lifecycle.RemoveCancelListener(InitFromServer);
    }
    #endregion

    #region Handling Communication
    void OnMessage(object sender, Message m)
    {
        if (this == null)
        {
            ReleaseConnection();
            Debug.LogException(new Exception(StringDecoder.GetString(-62520142)));
            return;
        }

        string type = m.Type;
        if (type == null)
        {
            return;
        }

        if (type == StringDecoder.GetString(-62518434))
        {
            int playerId = m.GetInt(0);
            int otherId = m.GetInt(1);
            float time = m.GetFloat(2);

            ScoreReceiverService.SetRankedState(playerId, otherId, time);
        }
        else if (type == StringDecoder.GetString(-62518457))
        {
            DateTime battleTime = RoomJoiner.ParseRoomTime(m.GetString(0));
            _loginTime = battleTime;
            if (_timeSyncRoutine != null)
            {
                _timeSyncRoutine.Stop();
                _timeSyncRoutine = null;
            }

            StartTimeSync();
        }
        else if (type == StringDecoder.GetString(-62518418))
        {
            Print.Log(StringDecoder.GetString(-62518284));
            _state = ConnectionState.InRoom;
            UpdateQueueInfo(m);
            StartRoomListUpdates();
            Matchmaking.Start();

            if (_leaveRequested)
            {
                BeginLeave();
            }

            OnConnectionStateChanged(true);
        }
        else if (type == StringDecoder.GetString(-62518497))
        {
            if (_state == ConnectionState.InRoom)
            {
                UpdateQueueInfo(m);
            }
        }
        else if (type == StringDecoder.GetString(-62518521))
        {
            Print.Log(StringDecoder.GetString(-62518378));
            _state = ConnectionState.Idle;
            StopRoomListUpdates();

            if (_joinRequested)
            {
                BeginJoinRoom();
            }
            else
            {
                Print.Log(StringDecoder.GetString(-62518350));
            }

            OnConnectionStateChanged(false);
        }
        else if (type == StringDecoder.GetString(-62518478))
        {
            LobbyViewService.ShowErrorWithRetry(ServiceCodes.LOBBY_LOGON_GENERIC, m.GetString(0), () =>
            {
                Gui.RequestScreen(GuiScreens.BattleCountdown, GuiInputType.Show);
            });

            _state = ConnectionState.Idle;
        }
        else if (type == StringDecoder.GetString(-62518490))
        {
            OnProgressReceived(m.GetInt(0), m.GetInt(1));
        }
        else if (type == StringDecoder.GetString(-62518321))
        {
            MachineCatalog.RestartTimer();
            MachineState.ResetTimers();
            _state = ConnectionState.InBattle;
            Print.Log(StringDecoder.GetString(-62518702));

            string lastSelected = m.GetString(0);
            string defaultName = m.GetString(1);
            int defaultIndex = m.GetInt(2);
            int machineCount = m.GetInt(3);

            LoadMachines(m, machineCount);

            bool inMaintenance = m.GetBoolean((uint)(machineCount + 4));
            StartBattle(defaultName, defaultIndex, lastSelected, inMaintenance);
        }
    }

    void StartRoomListUpdates()
    {
        if (_roomListRoutine != null)
        {
            _roomListRoutine.Stop();
        }

        _roomListRoutine = TaskRunner.Instance.CreateTask(RoomListUpdates());
        _roomListRoutine.Start();
    }

    void StopRoomListUpdates()
    {
        if (_roomListRoutine != null)
        {
            _roomListRoutine.Stop();
            _roomListRoutine = null;
        }
    }

    void StartTimeSync()
    {
        if (_timeSyncRoutine != null)
        {
            _timeSyncRoutine.Stop();
        }

        _timeSyncRoutine = TaskRunner.Instance.CreateTask(CheckRoomTime(_connection, _loginTime));
        _timeSyncRoutine.Start();
    }

    internal static void LoadMachines(Message m, int machineCount)
    {
        MachineCatalog.Clear();

        for (int i = 0; i < machineCount; i++)
        {
            MachineDefinition machine = new MachineDefinition(m.GetByteArray((uint)(i + 4)));
            MachineCatalog.Register(machine);
        }
    }

    IEnumerator RoomListUpdates()
    {
        while (true)
        {
            RequestRoomList();

            float remaining = _roomListInterval;
            while ((remaining -= Time.deltaTime) > 0f)
            {
                yield return null;
            }
        }
    }

    void RequestRoomList()
    {
        RoomManager.GetInstance().ListRooms(rooms => UpdateRoomCounts(rooms));
    }

    /// <summary>
    /// Sums the per tier counts and the games played today over all rooms.
    /// </summary>
    void UpdateRoomCounts(RoomInfo[] rooms)
    {
        int[] registeredCounts = new int[TIER_COUNT];
        int[] onlineCounts = new int[TIER_COUNT];
        int gamesToday = 0;

        for (int roomIndex = 0; roomIndex < rooms.Length; roomIndex++)
        {
            Dictionary<string, string> roomData = rooms[roomIndex].RoomData;

            for (int tier = 0; tier < TIER_COUNT; tier++)
            {
                if (roomData.ContainsKey(StringDecoder.GetString(-62518668) + tier.ToString()))
                {
                    registeredCounts[tier] += int.Parse(roomData[StringDecoder.GetString(-62518668) + tier.ToString()]);
                }

                if (roomData.ContainsKey(StringDecoder.GetString(-62518683) + tier.ToString()))
                {
                    onlineCounts[tier] += int.Parse(roomData[StringDecoder.GetString(-62518683) + tier.ToString()]);
                }
            }

            if (roomData.ContainsKey(StringDecoder.GetString(-62518766)))
            {
                gamesToday += int.Parse(roomData[StringDecoder.GetString(-62518766)]);
            }
        }

        LobbyViewService.SetRegisteredTierCounts(registeredCounts);
        LobbyViewService.SetOnlineTierCounts(onlineCounts);
        LobbyViewService.SetGamesToday(gamesToday);
    }

    void UpdateQueueInfo(Message m)
    {
        float expectedWait = m.GetFloat(0);
        int serverCount = m.GetInt(1);

        if (LobbyViewService != null)
        {
            LobbyViewService.SetExpectedWait(expectedWait);
            LobbyViewService.SetServerCount(serverCount);
        }
    }
    #endregion

    #region Connection Stuff
    public void CancelLogin()
    {
        _reconnect = true;
        Print.Log(StringDecoder.GetString(-62518727));

        RoomManager.GetInstance().CancelConnect();
    }

    void InitFromServer()
    {
        Print.Log(StringDecoder.GetString(-62518568));
        RoomManager.GetInstance().Connect(null, TimeSync, (GameConnection connection) => SetupClientConnection(connection),
            (Exception excep, bool flag) =>
            {
                ConnectionManager.GetInstance().GetClient().ErrorLog.WriteError(StringDecoder.GetString(-62519043), excep);
                OnSimChangeInvoke();
            });
    }

    void SetupClientConnection(GameConnection connection)
    {
        Print.Log(StringDecoder.GetString(-62518590));

        _connection = connection;
        SubscribeConnection();

        connection.Send(StringDecoder.GetString(-62518625), new object[0]);
        OnUserIdentified(RoomManager.GetInstance().GetRoomName());

        if (_onConnected != null)
        {
            Print.Log(StringDecoder.GetString(-62518652));
            _onConnected();
        }
        else
        {
            Print.Log(StringDecoder.GetString(-62518610));
        }

        if (_loginTime != DateTime.MinValue)
        {
            StartTimeSync();
        }

        if (_joinRequested)
        {
            BeginJoinRoom();
        }
    }

    void ConnectionOnDisconnect(object connection, string message)
    {
        ReleaseConnection();
        Debug.LogError(StringDecoder.GetString(-62518960) + message);

        if (_reconnect)
        {
            ConnectionManager.GetInstance().GetClient().ErrorLog.WriteError(StringDecoder.GetString(-62518928) + message);
        }
        else
        {
            ConnectionManager.GetInstance().GetClient().ErrorLog.WriteError(StringDecoder.GetString(-62519034) + message);
        }

        _reconnect = false; //reset reconnect flag

        _connection = null;
        if (_timeSyncRoutine != null)
        {
            _timeSyncRoutine.Stop();
        }

        _onDisconnected();
        OnSimChangeInvoke();
    }

    void SubscribeConnection()
    {
        _connection.AddDisconnectHandler(ConnectionOnDisconnect);
        _connection.AddMessageHandler(OnMessage);
        Connections.Initialize(_connection);
    }

    void ReleaseConnection()
    {
        if (_connection != null)
        {
            _connection.RemoveMessageHandler(OnMessage);
            _connection.RemoveDisconnectHandler(ConnectionOnDisconnect);
            Connections.Unsubscribe(_connection);
        }
    }

    IEnumerator ConnectionHoping(float waitSecs, float oldTime)
    {
        while (Time.time - oldTime < waitSecs)
        {
            yield return null;
        }

        InitFromServer(); //Try to connect to the server again
    }

    void OnSimChangeInvoke()
    {
        MainThreadCaller.Instance.PushAction(() =>
        {
            TaskRunner.Instance.Run(ConnectionHoping(_reconnectDelay, Time.time));
        });
    }
    #endregion

    #region Joining And Leaving
    public void JoinRoom()
    {
        Matchmaking.Stop();
        _joinRequested = true;
        _leaveRequested = false;

        if (IsJoining())
        {
            return;
        }

        BeginJoinRoom();
    }

    void SendJoinRequest()
    {
        if (IsConnected())
        {
            Print.Log(StringDecoder.GetString(-62519004));
            Message message = Message.Create(StringDecoder.GetString(-62518837));

            if (Credentials.IsPlatoonActive())
            {
                message.Add(Credentials.GetLeader());
                message.Add(Credentials.GetMemberCount());
            }

            _connection.Send(message);
        }
        else
        {
            Print.Log(StringDecoder.GetString(-62518800));
        }
    }

    public void LeaveRoom()
    {
        _joinRequested = false;
        _leaveRequested = true;

        if (IsLeaving())
        {
            return;
        }

        BeginLeave();
    }

    void BeginLeave()
    {
        if (IsConnected())
        {
            _state = ConnectionState.Leaving;
            Print.Log(StringDecoder.GetString(-62518902));

            //Tell the server we are done with this room
            _connection.Send(StringDecoder.GetString(-62518869), new object[0]);
        }
        else
        {
            _state = ConnectionState.Idle;
        }
    }

    void BeginJoinRoom()
    {
        _state = ConnectionState.Joining;

        if (!Credentials.IsPlatoonActive())
        {
            if (TimeSync.IsWrongTier(RoomManager.GetInstance().GetRoomName()))
            {
                Debug.Log(StringDecoder.GetString(-62519220));
                CancelLogin();
            }
            else
            {
                TryJoinRoom();
            }
        }
        else
        {
            TryJoinRoom();
            Credentials.SendTierUpdate();
        }
    }

    void TryJoinRoom()
    {
        Print.Log(StringDecoder.GetString(-62518837));

        if (_leaveRequested)
        {
            Print.Log(StringDecoder.GetString(-62519194));
        }

        if (!IsInRoom())
        {
            Print.Log(StringDecoder.GetString(-62519256));
            SendJoinRequest();
        }
        else
        {
            Print.Log(StringDecoder.GetString(-62519087));
        }
    }

    public bool IsJoining()
    {
        return _state == ConnectionState.InRoom || _state == ConnectionState.Joining;
    }

    public bool IsLeaving()
    {
        return _state == ConnectionState.Idle || _state == ConnectionState.Leaving;
    }

    public bool IsInRoom()
    {
        return _state == ConnectionState.InRoom;
    }

    public bool IsConnected()
    {
        return RoomManager.GetInstance().IsConnected();
    }
    #endregion

    #region Battle
    void StartBattle(string defaultName, int defaultIndex, string lastSelected, bool inMaintenance)
    {
        MachineCatalog.DefaultName = defaultName;
        MachineCatalog.DefaultIndex = defaultIndex;
        MachineCatalog.LastSelected = lastSelected;

        Gui.RequestScreen(GuiScreens.None, GuiInputType.Hide);
        Gui.SetShortCutMode(ShortCutMode.NoKeyboardInputAllowed);

        RunTaskCommand command = Injector.CreateWithArgs<RunTaskCommand>(new object[] { LobbyContextService, lastSelected, inMaintenance });
        command.Execute();
    }

    /// <summary>
    /// Periodically checks that the battle room is still current.
    /// </summary>
    IEnumerator CheckRoomTime(GameConnection connection, DateTime originalTime)
    {
        while (true)
        {
            float remaining = _roomCheckInterval;
            while ((remaining -= Time.deltaTime) > 0f)
            {
                yield return null;
            }

            TimeSync.CheckRoomFreshness(_connection.GetClient(), connection, originalTime, RoomManager.GetInstance().GetRoomName(), StringDecoder.GetString(-62520182));
        }
    }
    #endregion
}
