/*
 * Manages one shared PlayerIO client and the player's connection to a per-user room. The game id
 * is chosen once, in the constructor, from a -gameId command-line pair or else from the first line
 * of gameid.ini. Authenticate, ConnectWithAuth and RunWithClient store the client. ConnectToRoom
 * then polls frame by frame through TaskRunner until a client exists and no join is in flight, and
 * either reuses the live connection or creates or joins the settlement room. The join callbacks,
 * the error path and the disconnect handler all share the isJoining flag and the connection field.
 */
using PlayerIOClient;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections;
using System;
using System.Collections.Generic;

internal sealed class ConnectionManager
{
    /// <summary>
    /// Filled by Authenticate or ConnectWithAuth; GetUserId returns it converted implicitly to a
    /// plain string.
    /// </summary>
    private ObscuredString userId;
    private static ConnectionManager instance;
    private Connection connection;
    /// <summary>
    /// True from the start of a room join until it succeeds, an error is reported or the connection
    /// drops. While it is set, WaitWhileJoining holds ConnectToRoom back, so two joins never
    /// overlap.
    /// </summary>
    private bool isJoining;
    private string gameId = "YOUR-GAME-ID";
    private Client client;
    private ConnectionManager()
    {
        // The -gameId flag only counts when another argument follows it; the loop then takes that
        // next argument and stops. For example, args [app, -gameId, abc] set gameId to abc.
        bool gameIdFromArgs = false;
        string[] args = Environment.GetCommandLineArgs();
        for (int i = 0; i < args.Length; i++)
        {
            if (gameIdFromArgs)
            {
                Print.Log("game id changed:" + args[i]);
                gameId = args[i];
                break;
            }
            if (args[i].CompareTo("-gameId") == 0 && i + 1 < args.Length)
            {
                gameIdFromArgs = true;
            }
        }
        // The file is read only when the command line gave no id, and its first line, trimmed,
        // becomes the game id.
        if (!gameIdFromArgs && System.IO.File.Exists("gameid.ini"))
        {
            string[] lines = System.IO.File.ReadAllLines("gameid.ini");
            gameId = lines[0].Trim();
        }
    }
    public string GetUserId()
    {
        return userId;
    }
    /// <summary>
    /// Creates the single instance on the first call and returns that same instance on every later
    /// call.
    /// </summary>
    public static ConnectionManager GetInstance()
    {
        if (instance == null)
        {
            CreateInstance();
        }
        return instance;
    }
    public Client GetClient()
    {
        return client;
    }
    private void SetClient(Client newClient)
    {
        client = newClient;
    }
    public bool IsConnected()
    {
        bool expected = true;
        return connection != null && connection.Connected == expected;
    }
    public void Authenticate(string username, string password, Callback<Client> onSuccess, Callback<PlayerIOError> onError)
    {
        Callback<Client> callback = onSuccess;
        Dictionary<string, string> authArgs;
        Dictionary<string, string> args = new Dictionary<string, string>();
        args.Add("username", username);
        args.Add("password", password);
        args.Add("sessionKey", "sessionKey");
        authArgs = args;
        // Authenticates through the public connection with the given credentials. On success the
        // first six characters of ConnectUserId are dropped before it is stored as the user id;
        // then the client is kept for later callers and onSuccess runs.
        PlayerIO.Authenticate(gameId, "public", authArgs, null, delegate(Client newClient)
        {
            Print.Log("Logged in");
            userId = (ObscuredString)newClient.ConnectUserId.Remove(0, 6);
            StoreClient(newClient);
            callback(newClient);
            return;
        }, onError);
    }
    public void ConnectWithAuth(string connectUserId, string connectionId, string sharedSecret, Callback<Client> onSuccess, Callback<PlayerIOError> onError)
    {
        Callback<Client> onConnected = delegate(Client newClient)
        {
            userId = (ObscuredString)newClient.ConnectUserId;
            StoreClient(newClient);
            onSuccess(newClient);
        };
        // The auth value is computed by PlayerIO.CalcAuth from the user id and shared secret.
        // Unlike Authenticate, this keeps the full ConnectUserId as the user id.
        PlayerIO.Connect(gameId, connectionId, connectUserId, PlayerIO.CalcAuth(connectUserId, sharedSecret), null, null, onConnected, onError);
    }
    public void RecoverPassword(string usernameOrEmail, Callback onSuccess, Callback<PlayerIOError> onError)
    {
        PlayerIO.QuickConnect.SimpleRecoverPassword(gameId, usernameOrEmail, onSuccess, onError);
    }
    public void RunWithClient(Action<Client> action)
    {
        Action<Client> callback = action;
        // Waits one frame at a time until some client has been stored, then stores that same
        // client again and passes it to the action.
        TaskRunner.Instance.Run(WaitForClient(delegate(Client readyClient)
        {
            StoreClient(readyClient);
            callback(readyClient);
            return;
        }));
    }
    public void ConnectToRoom(Action<MessageRouter> onConnected, Action<Exception, bool> onError)
    {
        TaskRunner.Instance.Run(WaitForClient(delegate(Client readyClient)
        {
            // Runs only after any join in progress has finished, so a second caller reuses the
            // connection the first join produced instead of opening another.
            TaskRunner.Instance.Run(WaitWhileJoining(delegate
            {
                if (connection == null || !connection.Connected)
                {
                    JoinSettlement(readyClient, onConnected, delegate(Exception error)
                    {
                        // Join failures reach the caller with the flag set to true.
                        onError(error, true);
                    });
                }
                else
                {
                    onConnected(new MessageRouter(connection, readyClient));
                }
            }));
        }));
    }
    private void OnRoomJoined(Client roomClient, Action<MessageRouter> onConnected, Connection newConnection)
    {
        Print.Log("joined the room");
        connection = newConnection;
        connection.AddOnDisconnect(new DisconnectEventHandler(OnDisconnected));
        onConnected(new MessageRouter(newConnection, roomClient));
    }
    private void JoinSettlement(Client roomClient, Action<MessageRouter> onConnected, Action<Exception> onError)
    {
        // Each user gets a room of their own, named "settlement_" followed by their connect user
        // id.
        string roomId = "settlement_" + roomClient.ConnectUserId;
        JoinOrCreateRoom(roomId, roomClient, onConnected, onError);
    }
    private void JoinOrCreateRoom(string roomId, Client roomClient, Action<MessageRouter> onConnected, Action<Exception> onError)
    {
        Print.Log("joinOrCreateSettlement frame:" + UnityEngine.Time.frameCount);
        // If the error handler reports a failure it has already handled, the join is skipped and
        // neither callback is called.
        if (ConnectionErrorHandler.Instance().IsHandled())
        {
            return;
        }
        isJoining = true;
        roomClient.Multiplayer.CreateJoinRoom(roomId, "uklz1is39kccgj06h37fqq", true, null, null, delegate(Connection newConnection)
        {
            // Unhooks the disconnect handler from any earlier connection before it is replaced, so
            // a late disconnect of the old connection cannot clear the new one.
            if (connection != null)
            {
                connection.OnDisconnect -= new DisconnectEventHandler(OnDisconnected);
            }
            // A connection that arrives already closed is reported as an error, and
            // ReportConnectError, not this branch, then clears isJoining.
            if (!newConnection.Connected)
            {
                ReportConnectError(onError, new Exception("disconnected during create/join"), roomId);
            }
            else
            {
                ConnectionErrorHandler.Instance().Subscribe(newConnection);
                OnRoomJoined(roomClient, onConnected, newConnection);
                isJoining = false;
            }
        }, delegate(PlayerIOError error)
        {
            ReportConnectError(onError, error, roomId);
        });
    }
    private void ReportConnectError(Action<Exception> onError, Exception error, string roomId)
    {
        // The log, the server-side error entry and onError all run on the main thread through
        // MainThreadCaller, with the room id recorded under the guid key. isJoining is cleared
        // only after onError has run.
        MainThreadCaller.Instance.PushAction(delegate
        {
            Print.Log("===打印连接房间相关信息===：\r\n" + "连接的GUID： " + roomId + "\r\n错误堆栈为：\r\n" + error.ToString());
            Dictionary<string, string> details = new Dictionary<string, string>();
            details.Add("guid", roomId);
            details.Add("error_info", error.ToString());
            GetClient().ErrorLog.WriteError("room_connect_error", GetClient().ConnectUserId, null, details);
            onError(error);
            isJoining = false;
        });
    }
    private void OnDisconnected(object sender, string message)
    {
        // Clearing the connection makes the next ConnectToRoom join again instead of reusing it.
        connection = null;
        isJoining = false;
        UnityEngine.Debug.LogError("DisConnected:" + message);
    }
    private IEnumerator WaitForClient(Action<Client> onClient)
    {
        // Polls once per frame under TaskRunner and has no timeout, so it keeps waiting for as
        // long as no client is stored.
        while (GetClient() == null)
        {
            yield return null;
        }
        onClient(GetClient());
    }
    private IEnumerator WaitWhileJoining(Action action)
    {
        while (isJoining)
        {
            yield return null;
        }
        action();
    }
    private void StoreClient(Client newClient)
    {
        SetClient(newClient);
    }
    private static void CreateInstance()
    {
        instance = new ConnectionManager();
    }
}
