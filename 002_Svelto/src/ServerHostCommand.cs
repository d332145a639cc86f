/*
 * Creates the server-side object for one player's input. Execute builds a GameObject with a
 * timeout-disconnect component, a data receiver and a NetworkView. It registers the timeout
 * component with the client input dispatcher and limits the view's scope to its own connection.
 * Chain must supply an InstantiatePlayerInputCommand before Execute.
 */
using PlayerIOClient;
using UnityEngine;
using Svelto.ServiceLayer;
using Svelto.IoC;

internal sealed class ServerHostCommand : CommandBase, ICommand
    {
        InstantiatePlayerInputCommand _mr;

        [Inject]
        public IdPool ServerSession { private get; set; }

        [Inject]
        public ChunkRepository Registry { private get; set; }

        [Inject]
        public MachineLookup MachineSync { private get; set; }

        [Inject]
        public SaveDataProvider TimeoutTracker { private get; set; }

        [Inject]
        public CombatBalance ReceiverSetup { private get; set; }

        [Inject]
        public ClientInputDispatcher MachineRegistry { private get; set; }

        [Inject]
        public CommandFactory NetworkBinder { private get; set; }

        public ICommand Chain<T>(T data)
        {
            _mr = data as InstantiatePlayerInputCommand;
            return this;
        }

        public void Execute()
        {
            DisconnectClientOnTimeoutServerUnity serverConnection = null;
            NetworkView networkView;

            // The revision serves as the name suffix, the player id and the dispatcher key. For
            // example, revision 3 gives "NetworkPredictionServer3".
            GameObject go = new GameObject("NetworkPredictionServer" + _mr.revision);

            serverConnection = go.AddComponent<DisconnectClientOnTimeoutServerUnity>();
            serverConnection.SetTimeoutConfig(ReceiverSetup);
            serverConnection.SetPlayerId(_mr.revision);
            serverConnection.SetConnections(ServerSession);
            serverConnection.SetContainer(NetworkBinder);
            serverConnection.SetTimeoutChecker(Registry);
            MachineRegistry.RegisterClient(_mr.revision, serverConnection);

            DataReceiverServerUnity dataReceiverServerUnity = go.AddComponent<DataReceiverServerUnity>();
            dataReceiverServerUnity.SetConnections(ServerSession);

            // The update handler gets the revision, the shared NetworkMachineSyncUnityServer from
            // NetworkViewHolder, the command factory and the registry.
            dataReceiverServerUnity.SetUpdateHandler(new ClientUpdateHandler(_mr.revision, NetworkViewHolder.GetInstance().GetOrAddComponent<NetworkMachineSyncUnityServer>(), NetworkBinder, Registry));

            networkView = go.AddComponent<NetworkView>();
            // The view serialises the data receiver unreliably under the view id carried by the
            // command.
            networkView.observed = dataReceiverServerUnity;
            networkView.stateSynchronization = NetworkStateSynchronization.Unreliable;
            networkView.viewID = _mr.ViewId;

            System.Collections.ObjectModel.ReadOnlyCollection<int> connections = ServerSession.GetUsedIds();
            // Marks the view as not relevant to every used connection id except the one matching
            // the revision, so its state goes only to that connection.
            foreach (int conn in connections)
            {
                if (_mr.revision != conn)
                {
                    networkView.SetScope(ServerSession.GetObject<NetworkPlayer>(conn), false);
                }
            }
        }
    }
