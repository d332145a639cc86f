/*
 * Stands in for UnityEngine.Network and its value types (NetworkPlayer, NetworkViewID,
 * NetworkMessageInfo, NetworkPeerType, NetworkStateSynchronization, RPCMode, RPCAttribute,
 * HostData, BitStream): the legacy networking. Both ends live in this process: a server started
 * here accepts a Connect to its port, which makes this process its client as well; a Connect to
 * any other port finds no server and stays disconnected. At the next frame, as Unity does at each
 * peer, the behaviours of the active objects get OnPlayerConnected (the server's end) and
 * OnConnectedToServer (the client's); CloseConnection sends OnPlayerDisconnected and
 * OnDisconnectedFromServer. The peer type answers by side: the behaviours under the root object
 * that started the server (and code run between frames) are the server, those under any other
 * root the client, so a client scene beside the server's connects as in its own process.
 * A server also listens on TCP loopback at its port, and a Connect to a port no server here has
 * reaches one in another process of this machine (NetworkSocket); one that finds no server sends
 * OnFailedToConnect to the active behaviours.
 */
using System;

namespace UnityEngine
{
    public enum NetworkPeerType
    {
        Disconnected = 0,
        Server = 1,
        Client = 2,
        Connecting = 3,
    }

    public enum NetworkStateSynchronization
    {
        Off = 0,
        ReliableDeltaCompressed = 1,
        Unreliable = 2,
    }

    public enum RPCMode
    {
        Server = 0,
        Others = 1,
        OthersBuffered = 5,
        All = 2,
        AllBuffered = 6,
    }

    public enum NetworkConnectionError
    {
        ConnectionFailed = 15,
    }

    public enum NetworkDisconnection
    {
        LostConnection = 20,
        Disconnected = 21,
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RPCAttribute : Attribute
    {
    }

    /// <summary>
    /// A peer: 0 is the server, clients count up from 1.
    /// </summary>
    public struct NetworkPlayer
    {
        internal readonly int index;

        internal NetworkPlayer(int index)
        {
            this.index = index;
        }

        public static bool operator ==(NetworkPlayer a, NetworkPlayer b) { return a.index == b.index; }
        public static bool operator !=(NetworkPlayer a, NetworkPlayer b) { return a.index != b.index; }
        public override bool Equals(object other) { return other is NetworkPlayer && ((NetworkPlayer)other).index == index; }
        public override int GetHashCode() { return index; }
        public override string ToString() { return index.ToString(); }
    }

    /// <summary>
    /// The id shared by a view and its peer's copy; 0 is unassigned.
    /// </summary>
    public struct NetworkViewID
    {
        internal readonly int id;

        internal NetworkViewID(int id)
        {
            this.id = id;
        }

        public static bool operator ==(NetworkViewID a, NetworkViewID b) { return a.id == b.id; }
        public static bool operator !=(NetworkViewID a, NetworkViewID b) { return a.id != b.id; }
        public override bool Equals(object other) { return other is NetworkViewID && ((NetworkViewID)other).id == id; }
        public override int GetHashCode() { return id; }
        public override string ToString() { return "ViewID " + id; }
    }

    public struct NetworkMessageInfo
    {
        internal NetworkMessageInfo(NetworkPlayer sender)
        {
            this.sender = sender;
        }

        public NetworkPlayer sender { get; private set; }
    }

    public class HostData
    {
    }

    /// <summary>
    /// A view's state for one network tick: written by the owner's observed behaviour, read by the
    /// peer's (the types the game serializes: int and char).
    /// </summary>
    public class BitStream
    {
        readonly System.IO.MemoryStream buffer;
        readonly System.IO.BinaryWriter writer;
        readonly System.IO.BinaryReader reader;

        // A stream to write, or to read that state.
        internal BitStream(byte[] state)
        {
            buffer = state == null ? new System.IO.MemoryStream() : new System.IO.MemoryStream(state);
            if (state == null) writer = new System.IO.BinaryWriter(buffer);
            else reader = new System.IO.BinaryReader(buffer);
        }

        public bool isWriting { get { return writer != null; } }

        public bool isReading { get { return reader != null; } }

        public void Serialize(ref int value)
        {
            if (isWriting) writer.Write(value);
            else value = reader.ReadInt32();
        }

        public void Serialize(ref char value)
        {
            if (isWriting) writer.Write(value);
            else value = reader.ReadChar();
        }

        internal byte[] ToArray()
        {
            return buffer.ToArray();
        }
    }

    public static class Network
    {
        static bool s_server;
        static int s_serverPort;
        static bool s_client;
        static NetworkPlayer s_clientPlayer;
        static int s_nextPlayer = 1;
        static int s_nextViewID = 1;

        static GameObject s_serverRoot;

        public static bool isServer { get { return s_server && ServerSide; } }

        public static NetworkPeerType peerType
        {
            get { return isServer ? NetworkPeerType.Server : s_client ? NetworkPeerType.Client : NetworkPeerType.Disconnected; }
        }

        // Whether the code asking runs on the server's side: under the server's root, or between frames.
        static bool ServerSide
        {
            get
            {
                MonoBehaviour asking = Engine.running;
                return asking == null || s_serverRoot == null || asking.transform.root.gameObject == s_serverRoot;
            }
        }

        /// <summary>
        /// The peer that sends to the server: this process's client, or the server itself when it
        /// has none.
        /// </summary>
        internal static NetworkPlayer clientPlayer { get { return s_client ? s_clientPlayer : new NetworkPlayer(0); } }

        public static void InitializeSecurity()
        {
        }

        public static void InitializeServer(int connections, int listenPort, bool useNat)
        {
            s_server = true;
            s_serverPort = listenPort;
            s_serverRoot = Engine.running != null ? Engine.running.transform.root.gameObject : null;
            NetworkSocket.Listen(listenPort);
        }

        public static void Connect(string ip, int remotePort)
        {
            if (!s_server || remotePort != s_serverPort)
            {
                if (NetworkSocket.Connect(ip, remotePort)) return;
                Debug.Log("Network: no server at " + ip + ":" + remotePort);
                Engine.Post(() => Tell("OnFailedToConnect", NetworkConnectionError.ConnectionFailed));
                return;
            }
            s_client = true;
            s_clientPlayer = new NetworkPlayer(s_nextPlayer++);
            NetworkPlayer player = s_clientPlayer;
            Engine.Post(() => { Tell("OnPlayerConnected", player); Tell("OnConnectedToServer", null); });
        }

        public static void Disconnect()
        {
            s_server = false;
            s_client = false;
            NetworkSocket.Close();
        }

        public static void CloseConnection(NetworkPlayer target, bool sendDisconnectionNotification)
        {
            if (NetworkSocket.Close(target))
                Engine.Post(() => Tell("OnPlayerDisconnected", target));
            if (!s_client || target != s_clientPlayer)
                return;
            s_client = false;
            Engine.Post(() => { Tell("OnPlayerDisconnected", target); Tell("OnDisconnectedFromServer", NetworkDisconnection.Disconnected); });
        }

        // A player number for a client that connects.
        internal static NetworkPlayer NextPlayer()
        {
            return new NetworkPlayer(s_nextPlayer++);
        }

        // This process's client joined a server in another process as that player, or left it.
        internal static void ConnectedAs(NetworkPlayer player)
        {
            s_client = true;
            s_clientPlayer = player;
            Tell("OnConnectedToServer", null);
        }

        internal static void DisconnectedFromServer()
        {
            s_client = false;
            Tell("OnDisconnectedFromServer", NetworkDisconnection.Disconnected);
        }

        // Sends a network message to the behaviours of the active objects.
        internal static void Tell(string message, object value)
        {
            foreach (MonoBehaviour mb in Engine.behaviours.ToArray())
                if (!mb.destroyed && mb.gameObject.activeInHierarchy) Messages.Send(mb, message, value);
        }

        // Each peer's ids are its own, as Unity hands them out: a client's count on from its player
        // number's thousands (those allocated before connecting stand for a scene's, the same at
        // every peer).
        public static NetworkViewID AllocateViewID()
        {
            return new NetworkViewID((s_client ? s_clientPlayer.index * 1000 : 0) + s_nextViewID++);
        }

        /// <summary>
        /// A fresh start: no server, no client, ids counted from 1 again.
        /// </summary>
        internal static void Reset()
        {
            s_server = false;
            s_client = false;
            s_serverRoot = null;
            s_nextPlayer = 1;
            s_nextViewID = 1;
            NetworkSocket.Close();
        }
    }
}
