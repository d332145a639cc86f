/*
 * Handles sent operations locally. For operation type 0 it claims a free spawn slot in the current
 * match and chains that slot's position and rotation into the follow-up command. For every type it
 * then executes the command. The message bytes are ignored.
 */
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

	public void SetClient(UnityNetworkOperationRouterClient client)
	{
	}

	public void SendOperation(int type, byte[] message, ICommand commandAfterReceiving)
	{
		if (type == 0)
		{
			uint slot = SpawnQueries.FindFreeSlot(matchIndex);
			SpawnQueries.OccupySlot(slot, matchIndex);
			SpawningPoint spawnPositionForPlayerInTeam = SpawnQueries.GetSpawnPoint(slot, matchIndex);
			CommandBase dataCommand = commandAfterReceiving as CommandBase;
			ByteSerializable data = new PositionRotationMessage(spawnPositionForPlayerInTeam.transform.position, spawnPositionForPlayerInTeam.transform.rotation);
			dataCommand.Chain(data);
		}
		commandAfterReceiving.Execute();
	}

	public void SendRaw(int type, byte[] message)
	{
	}
}
