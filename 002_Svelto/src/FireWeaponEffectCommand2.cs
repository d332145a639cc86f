/*
 * A command that receives a BasePositionPacket through Chain and, on Execute, passes it to the
 * injected EventDispatcher2 as a FireWeaponEffect network event. Chain must be called before
 * Execute. Data of any other type leaves effectData null, and that null is passed on unchanged.
 */
using Svelto.IoC;

internal sealed class FireWeaponEffectCommand2 : CommandBase, ICommand
{
	[Svelto.IoC.Inject]
	public EventDispatcher2 NetworkService
	{
		private get
		{
			return this.networkService;
		}
		set
		{
			this.networkService = value;
		}
	}

	[Svelto.IoC.Inject]
	public ChunkRepository CommandQueue
	{
		private get
		{
			return this.commandQueue;
		}
		set
		{
			this.commandQueue = value;
		}
	}

	public ICommand Chain<T>(T data)
	{
		this.effectData = (data as BasePositionPacket);
		return this;
	}

	public void Execute()
	{
		this.NetworkService.HandlePayload(NetworkEvents.NetworkEvent.FireWeaponEffect, this.effectData);
	}

	private BasePositionPacket effectData;

	private EventDispatcher2 networkService;

	private ChunkRepository commandQueue;
}
