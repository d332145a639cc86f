/*
 * Server command that drops every connected client: it reads the used ids from the injected
 * IdPool, fetches each id's NetworkPlayer and closes that connection, with true asking Unity to
 * notify the client.
 */
using System.Collections.ObjectModel;
using Svelto.IoC;
using UnityEngine;

public sealed class DisconnectAllClientsServerCommand : ICommand
{
    IdPool _networkWorld;

	[Inject]
	internal IdPool Connections { private get { return _networkWorld; } set { _networkWorld = value; } }

    public void Execute()
    {
		ReadOnlyCollection<int> playerIds = Connections.GetUsedIds();

		foreach (int id in playerIds)
		{
			NetworkPlayer net = Connections.GetObject<NetworkPlayer>(id);
			Network.CloseConnection(net, true);
		}
    }
}
