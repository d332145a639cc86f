internal sealed class PlayerCleanupCommand : CommandBase, ICommand
{
	private ClientRequest payload;

	private NetworkEventDispatcher eventDispatcher;

	private IdPool playerRegistry;

	private ChunkRepository playerStore;

	private MachineLookup sessionLinks;

	private IMachineSyncServer syncServer;

	private BoundsChecker clientManager;

	public PlayerCleanupCommand()
	{
	}

	[Svelto.IoC.Inject]
	public NetworkEventDispatcher EventDispatcher
	{
		private get
		{
			return this.eventDispatcher;
		}
		set
		{
			this.eventDispatcher = value;
		}
	}

	[Svelto.IoC.Inject]
	public IdPool PlayerRegistry
	{
		private get
		{
			return this.playerRegistry;
		}
		set
		{
			this.playerRegistry = value;
		}
	}

	[Svelto.IoC.Inject]
	public ChunkRepository PlayerStore
	{
		private get
		{
			return this.playerStore;
		}
		set
		{
			this.playerStore = value;
		}
	}

	[Svelto.IoC.Inject]
	public MachineLookup SessionLinks
	{
		private get
		{
			return this.sessionLinks;
		}
		set
		{
			this.sessionLinks = value;
		}
	}

	[Svelto.IoC.Inject]
	public IMachineSyncServer SyncServer
	{
		private get
		{
			return this.syncServer;
		}
		set
		{
			this.syncServer = value;
		}
	}

	[Svelto.IoC.Inject]
	public BoundsChecker ClientManager
	{
		private get
		{
			return this.clientManager;
		}
		set
		{
			this.clientManager = value;
		}
	}

	public ICommand Chain<T>(T padParams)
	{
		this.payload = padParams as ClientRequest;
		return this;
	}

	public void Execute()
	{
		int id = this.payload.ClientId;
		if (this.PlayerStore.HasMachineObject(id))
		{
			this.UnregisterClient(id);
			this.NotifyClientUnregistered(id);
		}
		else
		{
			UnityEngine.Debug.LogError(StringDecoder.GetString(-62474496));
		}
	}

	private void UnregisterClient(int id)
	{
		this.ClientManager.DisableBounds(id);
		this.PlayerStore.RemovePlacement(id);
		this.PlayerStore.RemoveMachineModel(id);
		this.PlayerStore.RemoveWeaponFilters(id);
		this.PlayerStore.RemovePlayerName(id);
		this.PlayerStore.RemoveBoardNumber(id);
		this.PlayerStore.RemoveTeam(id);
		this.PlayerStore.RemoveSpawnData(id);
		this.PlayerStore.UnregisterMachine(id);
		this.SessionLinks.UnregisterMachine(id);
		Print.Log(StringDecoder.GetString(-62474393) + id);
	}

	public void NotifyClientUnregistered(int id)
	{
		IntPayload networkMachineEvent = new IntPayload(id);
		this.EventDispatcher.SendData(NetworkEvents.NetworkEvent.ClientUnregistered, id, networkMachineEvent);
	}
}
