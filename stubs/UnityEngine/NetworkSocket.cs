/*
 * The legacy networking stand-in's link between processes on this machine (no Unity counterpart
 * of its own): a server started here also listens on TCP loopback at its port, and a Connect that
 * finds no server in this process reaches one there (only an address naming this machine:
 * localhost or a loopback address). The connection carries what the stand-in does in-process:
 * the player number the server gives the client, RPCs (view id, method name, int, byte[] and
 * NetworkViewID arguments, the types the game sends) and views' synchronised state (view id,
 * bytes); a closed connection is a disconnection. Reads run on background threads; what arrives
 * is posted to the start of the next frame, as in-process.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace UnityEngine
{
    internal static class NetworkSocket
    {
        const byte Welcome = 1;
        const byte Call = 2;
        const byte State = 3;

        // A connection to a peer in another process.
        sealed class Peer
        {
            public TcpClient client;
            public BinaryWriter writer;
            public NetworkPlayer player;

            public void Write(Action<BinaryWriter> write)
            {
                try
                {
                    lock (this)
                    {
                        write(writer);
                        writer.Flush();
                    }
                }
                catch (Exception e) when (e is IOException || e is ObjectDisposedException)
                {
                    // The reader sees the connection closed and reports the disconnection.
                }
            }
        }

        static TcpListener listener;
        // The server's end: the players in other processes.
        static readonly Dictionary<NetworkPlayer, Peer> players = new Dictionary<NetworkPlayer, Peer>();
        // A client's end: its server in another process.
        static Peer server;

        internal static void Listen(int port)
        {
            try
            {
                listener = new TcpListener(IPAddress.Loopback, port);
                listener.Start();
            }
            catch (SocketException e)
            {
                listener = null;
                Debug.Log("Network: cannot listen on port " + port + " (" + e.Message + "); only this process can connect");
                return;
            }
            TcpListener listening = listener;
            Run(delegate
            {
                while (true)
                {
                    TcpClient client;
                    try { client = listening.AcceptTcpClient(); }
                    catch (Exception) { return; }
                    Engine.Post(delegate { Accept(listening, client); });
                }
            });
        }

        // A player from another process joins: it is told its number and the server's behaviours
        // get OnPlayerConnected.
        static void Accept(TcpListener listening, TcpClient client)
        {
            if (listening != listener)
            {
                client.Close();
                return;
            }
            Peer peer = new Peer { client = client, writer = new BinaryWriter(client.GetStream()), player = Network.NextPlayer() };
            players[peer.player] = peer;
            peer.Write(w => { w.Write(Welcome); w.Write(peer.player.index); });
            Read(peer);
            Network.Tell("OnPlayerConnected", peer.player);
        }

        // Connects to a server of this machine at that port; false when none answers.
        internal static bool Connect(string ip, int port)
        {
            IPAddress address;
            if (ip == "localhost") address = IPAddress.Loopback;
            else if (!IPAddress.TryParse(ip, out address) || !IPAddress.IsLoopback(address)) return false;
            TcpClient client = new TcpClient(address.AddressFamily);
            try
            {
                client.Connect(address, port);
            }
            catch (SocketException)
            {
                client.Close();
                return false;
            }
            server = new Peer { client = client, writer = new BinaryWriter(client.GetStream()) };
            Read(server);
            return true;
        }

        // Sends an RPC to the server in another process (true), or, from a server, what goes to the
        // other peers to each player in another process (false: the peers of this process get it
        // as well).
        internal static bool Send(NetworkViewID view, string name, RPCMode mode, object[] args)
        {
            if (server != null)
            {
                Write(server, view, name, args);
                return true;
            }
            if (mode != RPCMode.Server)
                foreach (Peer peer in players.Values)
                    Write(peer, view, name, args);
            return false;
        }

        // Sends a view's state as Send does an RPC to the other peers.
        internal static bool SendState(NetworkViewID view, byte[] state)
        {
            Action<BinaryWriter> write = w => { w.Write(State); w.Write(view.id); w.Write(state.Length); w.Write(state); };
            if (server != null)
            {
                server.Write(write);
                return true;
            }
            foreach (Peer peer in players.Values)
                peer.Write(write);
            return false;
        }

        // Sends an RPC to that player if it is in another process.
        internal static bool SendTo(NetworkPlayer target, NetworkViewID view, string name, object[] args)
        {
            Peer peer;
            if (!players.TryGetValue(target, out peer)) return false;
            Write(peer, view, name, args);
            return true;
        }

        // Closes the connection of that player if it is in another process.
        internal static bool Close(NetworkPlayer target)
        {
            Peer peer;
            if (!players.TryGetValue(target, out peer)) return false;
            players.Remove(target);
            peer.client.Close();
            return true;
        }

        // Stops listening and closes every connection, telling no one here.
        internal static void Close()
        {
            if (listener != null) listener.Stop();
            listener = null;
            foreach (Peer peer in players.Values) peer.client.Close();
            players.Clear();
            if (server != null) server.client.Close();
            server = null;
        }

        // An RPC on a view with no id (0) reaches no peer, as in-process.
        static void Write(Peer peer, NetworkViewID view, string name, object[] args)
        {
            if (view.id == 0) return;
            peer.Write(w =>
            {
                w.Write(Call);
                w.Write(view.id);
                w.Write(name);
                w.Write(args.Length);
                foreach (object arg in args)
                {
                    if (arg is int)
                    {
                        w.Write('i');
                        w.Write((int)arg);
                    }
                    else if (arg is NetworkViewID)
                    {
                        w.Write('v');
                        w.Write(((NetworkViewID)arg).id);
                    }
                    else
                    {
                        byte[] bytes = (byte[])arg;
                        w.Write('b');
                        w.Write(bytes.Length);
                        w.Write(bytes);
                    }
                }
            });
        }

        // Reads what the peer sends until its connection closes.
        static void Read(Peer peer)
        {
            BinaryReader reader = new BinaryReader(peer.client.GetStream());
            Run(delegate
            {
                try
                {
                    while (true)
                    {
                        byte kind = reader.ReadByte();
                        if (kind == Welcome)
                        {
                            NetworkPlayer player = new NetworkPlayer(reader.ReadInt32());
                            Engine.Post(delegate { if (server == peer) Network.ConnectedAs(player); });
                            continue;
                        }
                        bool state = kind == State;
                        NetworkViewID view = new NetworkViewID(reader.ReadInt32());
                        string name = state ? null : reader.ReadString();
                        object[] args = new object[state ? 1 : reader.ReadInt32()];
                        for (int i = 0; i < args.Length; i++)
                        {
                            char type = state ? 'b' : reader.ReadChar();
                            args[i] = type == 'i' ? (object)reader.ReadInt32() : type == 'v' ? (object)new NetworkViewID(reader.ReadInt32()) : reader.ReadBytes(reader.ReadInt32());
                        }
                        Engine.Post(delegate
                        {
                            if (server != peer && !players.ContainsValue(peer)) return;
                            NetworkPlayer sender = server == peer ? new NetworkPlayer(0) : peer.player;
                            if (state) NetworkView.ReceiveState(null, view, (byte[])args[0], sender);
                            else NetworkView.Deliver(view, name, args, sender);
                        });
                    }
                }
                catch (Exception e) when (e is IOException || e is ObjectDisposedException)
                {
                }
                Engine.Post(delegate { Closed(peer); });
            });
        }

        // The peer's connection closed at its end: the player left, or the server is gone.
        static void Closed(Peer peer)
        {
            peer.client.Close();
            if (server == peer)
            {
                server = null;
                Network.DisconnectedFromServer();
            }
            else if (players.Remove(peer.player))
            {
                Network.Tell("OnPlayerDisconnected", peer.player);
            }
        }

        static void Run(ThreadStart work)
        {
            new Thread(work) { IsBackground = true }.Start();
        }
    }
}
