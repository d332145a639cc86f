using Svelto.IoC;
using UnityEngine;

internal sealed class WeaponSpawnCommand2 : CommandBase
    {
        private PlayerSnapshot _playerShootingStateParameters;

        [Inject]
		public ChunkRepository SpawnRegistry { private get; set; }

		[Inject]
		public CubeBoundsCalculator ViewFactory { private get; set; }

		[Inject]
		public HintController WeaponCollection { private get; set; }

		[Inject]
		public RoomReportingController SkinBinder { private get; set; }

		[Inject]
		public SettingsSubmitter TransformBinder { private get; set; }

		[Inject]
		public EventBroadcaster StatsBinder { private get; set; }

		[Inject]
		public MachineFactory PrefabProvider { private get; set; }

		[Inject]
		public CubeSpawner CooldownBinder { private get; set; }

		public ICommand Chain<T>(T value)
        {
            _playerShootingStateParameters = value as PlayerSnapshot;
            return this;
        }

        public void Execute()
        {
            int playerNumber = _playerShootingStateParameters.Kind;
            SpawnRegistry.jfr(playerNumber);

            string userId = ConnectionManager.GetInstance().GetUserId();
            MachineContext machine = PrefabProvider.GetMachine(userId);

            ViewFactory.boundsObject = machine.Root;
            GameObject crosshair = TransformUtility.FindRootGameObject(ViewFactory.root);

            int machineIndex = GetCurrentMachineIndex();

            machine.Root.SetActive(true);
            machine.Slots[0].rigidbody.position = _playerShootingStateParameters.Position;
            machine.Slots[0].rigidbody.rotation = _playerShootingStateParameters.Rotation;

            WeaponRaycast weaponRaycast = crosshair.GetComponent<WeaponRaycast>();

            SpawnRegistry.SetParts(playerNumber, machine.Slots);
            SpawnRegistry.SetWeaponRaycast(playerNumber, weaponRaycast);
            SpawnRegistry.SetBoundsSpawner(playerNumber, machine.Controller);
            SpawnRegistry.SetMachineModel(playerNumber, machine.Model);
            SpawnRegistry.SetMachineObject(playerNumber, machine.Root);
            SpawnRegistry.SetWeaponFilters(playerNumber, machine.ChildrenById);
            SpawnRegistry.SetPlayerName(playerNumber, userId);
            SpawnRegistry.jhl(playerNumber, _playerShootingStateParameters.Sequence);
            SpawnRegistry.jhp(playerNumber, machineIndex);
            SpawnRegistry.SetChunkStorage(playerNumber, machine.Setup);
            SpawnRegistry.jgj(playerNumber);

            MachineFactory2.ApplyTeamColors(false, machine.Root);
            StatsBinder.RaiseCubeEvent(playerNumber, ConnectionManager.GetInstance().GetUserId(), machine);
            SkinBinder.SubscribeRoomEvents(machineIndex);
            TransformBinder.SubmitSettings(GameSettings.IsMultiplayer(), GameSettings.IsPartyLeader());

            BaseWeapon[] weapons = crosshair.GetComponentsInChildren<BaseWeapon>();
            WeaponCollection.UpdateWeapons(weapons);

            int weaponCount = machine.Model.GetCubeMap().GetCubeCount();
            Analytics.TrackCountByOutcome(weaponCount, GameSettings.IsMultiplayer());
            Analytics.TrackFlag(GameSettings.IsMultiplayer());

            CooldownBinder.NotifyIndex(playerNumber);
        }

        private int GetCurrentMachineIndex()
        {
            return MachineCatalog.GetCurrentIndex();
        }
    }
