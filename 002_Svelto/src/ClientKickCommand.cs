using System.Collections;
using Svelto.Tasks;
using UnityEngine;

internal sealed class ClientKickCommand : CommandBase, ICommand
{
	private DisconnectClientWithWarningDependnecy dependency;

	[Svelto.IoC.Inject]
	public NetworkEventDispatcher NetworkDispatcher { private get; set; }

	[Svelto.IoC.Inject]
	public ChunkRepository SessionService { private get; set; }

	[Svelto.IoC.Inject]
	public IdPool PlayerRegistry { private get; set; }

	public ICommand Chain<T>(T data)
	{
		dependency = data as DisconnectClientWithWarningDependnecy;
		return this;
	}

	public void Execute()
	{
		SessionService.jgk(dependency.playerId);
		NetworkDispatcher.SendData(NetworkEvents.NetworkEvent.WarnPlayer, dependency.playerId, new GenericErrorRequest(dependency.Reason));
		TaskRunner.Instance.Run(KickAfterDelay(1f, dependency.playerId));
	}

	private IEnumerator KickAfterDelay(float remainingSeconds, int playerId)
	{
		while ((remainingSeconds -= Time.deltaTime) > 0f)
		{
			yield return null;
		}
		NetworkPlayer networkPlayer = PlayerRegistry.GetObject<NetworkPlayer>(playerId);
		ConnectionManager.GetInstance().GetClient().ErrorLog.WriteError(StringDecoder.GetString(-62499203) + dependency.Reason, SessionService.GetPlayerName(playerId), null, null);
		Network.CloseConnection(networkPlayer, true);
	}
}
