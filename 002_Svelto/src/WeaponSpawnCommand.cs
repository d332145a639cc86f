/// <summary>
/// Registers a newly built machine under an entity id. Execute copies the construction context's
/// filters, raycast, root object, parts, model, controller and setup into the ChunkRepository,
/// along with the player name, a board number of 0 and the player id as team. It then registers the
/// id, applies team colors, activates the root and raises a cube event. The three collaborators are
/// injected and must be set before Execute; the id, player id, name and context come from the
/// constructor.
/// </summary>
internal sealed class WeaponSpawnCommand : ICommand
{
	private int mEntityId;

	private int mPlayerId;

	private string mPlayerName;

	private MachineContext machineConstructionCoordinateLogic;

	private ChunkRepository killCameraWatcher;

	private ISpawnLocator mStatsManager;

	private EventBroadcaster enginePlacementManager;

	public WeaponSpawnCommand(int id, int playerId, string playerName, MachineContext machineConstructionLogic)
	{
		this.mEntityId = id;
		this.mPlayerId = playerId;
		this.mPlayerName = playerName;
		this.machineConstructionCoordinateLogic = machineConstructionLogic;
	}

	[Svelto.IoC.Inject]
	public ChunkRepository WeaponStore
	{
		private get
		{
			return this.killCameraWatcher;
		}
		set
		{
			this.killCameraWatcher = value;
		}
	}

	[Svelto.IoC.Inject]
	public ISpawnLocator WeaponMaps
	{
		private get
		{
			return this.mStatsManager;
		}
		set
		{
			this.mStatsManager = value;
		}
	}

	[Svelto.IoC.Inject]
	public EventBroadcaster WeaponEvents
	{
		private get
		{
			return this.enginePlacementManager;
		}
		set
		{
			this.enginePlacementManager = value;
		}
	}

	public void Execute()
	{
		this.Spawn();
	}

	private void Spawn()
	{
		System.Collections.Generic.Dictionary<uint, IWeaponTargetFilter> blockProgressBehaviourCache = this.machineConstructionCoordinateLogic.ChildrenById;
		// The root must carry a WeaponRaycast component for the store to receive one; otherwise
		// null is stored.
		WeaponRaycast componentRef = this.machineConstructionCoordinateLogic.Root.GetComponent<WeaponRaycast>();
		this.WeaponStore.SetWeaponFilters(this.mEntityId, blockProgressBehaviourCache);
		this.WeaponStore.SetWeaponRaycast(this.mEntityId, componentRef);
		this.WeaponStore.SetMachineObject(this.mEntityId, this.machineConstructionCoordinateLogic.Root);
		this.WeaponStore.SetParts(this.mEntityId, this.machineConstructionCoordinateLogic.Slots);
		this.WeaponStore.SetMachineModel(this.mEntityId, this.machineConstructionCoordinateLogic.Model);
		this.WeaponStore.SetPlayerName(this.mEntityId, this.mPlayerName);
		this.WeaponStore.SetBoardNumber(this.mEntityId, 0);
		this.WeaponStore.SetTeam(this.mEntityId, this.mPlayerId);
		this.WeaponStore.SetBoundsSpawner(this.mEntityId, this.machineConstructionCoordinateLogic.Controller);
		this.WeaponStore.SetChunkStorage(this.mEntityId, this.machineConstructionCoordinateLogic.Setup);
		// RegisterMachine runs only after every per-id entry is stored; PlayerCleanupCommand
		// reverses much of this through its Remove calls and UnregisterMachine.
		this.WeaponStore.RegisterMachine(this.mEntityId);
		MachineFactory2.ApplyTeamColors(true, this.machineConstructionCoordinateLogic.Root);
		this.machineConstructionCoordinateLogic.Root.SetActive(true);
		// The event is raised last, after the root has been colored and activated.
		this.WeaponEvents.RaiseCubeEvent(this.mEntityId, this.mPlayerName, this.machineConstructionCoordinateLogic);
	}
}
