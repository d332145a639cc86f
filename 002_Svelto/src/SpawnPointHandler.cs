using Svelto.IoC;
using UnityEngine;

internal sealed class SpawnPointHandler : IMessageSender
{
	private int matchIndex;

	[Inject]
	public SpawnPointRegistry SpawnQueries
	{
		private get;
		set;
	}

	public UnityNetworkOperationRouterClient OperationRouter
	{
		set
		{
		}
	}

	public void HandleSpawnMessage(int type, byte[] message, ICommand commandAfterReceiving)
	{
		if (type == 0)
		{
			uint slot = SpawnQueries.FindFreeSlot(matchIndex);
			SpawningPoint spawnPositionForPlayerInTeam = SpawnQueries.GetSpawnPoint(slot, matchIndex);
			CommandBase dataCommand = commandAfterReceiving as CommandBase;
			ByteSerializable data = new PositionRotationMessage(spawnPositionForPlayerInTeam.transform.position, spawnPositionForPlayerInTeam.transform.rotation);
			dataCommand.Chain(data);
		}
		commandAfterReceiving.Execute();
	}

	public void HandleOtherMessage(int type, byte[] message)
	{
	}
}
