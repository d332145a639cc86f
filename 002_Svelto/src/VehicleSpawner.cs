/*
 * Builds vehicles from a machine model's cube map. SpawnVehicle builds the grid into the injected
 * ChassisProvider, darkens non-chassis cubes and collects the cube transforms and driving seat. It
 * then spawns layer-seven colliders, creates the machine, frees its rigidbody according to
 * ReadyGate, builds joints and hands the result to VehicleStore. SpawnDummyVehicle builds into a
 * new LocalChunkStorage with layer-nine colliders and skips the store, layer and rigidbody steps.
 * Owners are assigned later, when SpawnEvents reports a spawn request.
 */
using Svelto.Context;
using Svelto.DataStructures;
using Svelto.IoC;
using UnityEngine;

internal sealed class VehicleSpawner : ControllerBase
{
	[Inject]
	public ISimulationCubeFactory CubeFactory { private get; set; }

	[Inject]
	public ICubeCatalog CubeCatalog { private get; set; }

	[Inject]
	public MonoBehaviourFactory MonoFactory { private get; set; }

	[Inject]
	public GameObjectPool ObjectPool { private get; set; }

	[Inject]
	public CubeSpawner VehicleStore { private get; set; }

	[Inject]
	public ChunkStorage ChassisProvider { private get; set; }

	[Inject]
	public EventBroadcaster SpawnEvents { private get; set; }
	[Inject]
	public CubeBoundsCalculator VehicleConfig { private get; set; }
	[Inject]
	public CubeTypeDatabase PartBuilder { private get; set; }
	[Inject]
	public ConnectivityService CombatService { private get; set; }
	[Inject]
	public LobbyCountdown ReadyGate { private get; set; }

	public void OnDependenciesInjected()
	{
		SpawnEvents.AddCubeListener(OnSpawnRequested);
	}

	public void OnSpawnRequested(int playerId, string playerName, MachineContext context)
	{
		// AssignOwner reads context.Parts and context.Setup, so the context must already have been
		// filled by one of the spawn methods.
		AssignOwner(playerId, context);
	}

	public void SpawnVehicle(ref MachineContext context, Vector3 position, Quaternion rotation, out NodeTraversal traversal, out ChunkPart chunkPart)
	{
		CubeGridBuilder gridBuilder = new CubeGridBuilder(CubeFactory, CubeCatalog, PartBuilder);
		// The grid is built into the shared ChassisProvider, so DarkenParts and
		// CollectCubeTransforms look cube objects up by position in that storage.
		traversal = gridBuilder.BuildCubeGrid(context.Model.GetCubeMap(), ChassisProvider);
		context.Setup = ChassisProvider;
		context.Parts = new FasterList<Cube>(traversal.Traverse());
		context.Anchors = new FasterList<Transform>();
		FasterList<TransformCubePair> cubePairs = new FasterList<TransformCubePair>();
		// Runs after Setup and Parts are assigned because it reads both.
		DarkenParts(context);
		Cube drivingSeatCube = null;
		// The driving seat transform lands in context.Muzzle, and stays null if no driving seat
		// cube exists.
		CollectCubeTransforms(ChassisProvider, context.Parts, context.Anchors, cubePairs, out context.Muzzle, out drivingSeatCube);
		VehicleStore.InitializeCube(context.Muzzle, drivingSeatCube, context.Parts);
		UpdateLayerForMachineCubes(context.Anchors);
		Transform[] colliders = traversal.context.SpawnFromRoot(PhysicsLayers.LayerIndexSeven, 1.5f, ObjectPool);
		chunkPart = BuildMachine(context, context.Anchors, context.Parts, colliders, position, rotation, context.Setup);
		GameObject machineObject = chunkPart.rigidbody.gameObject;
		// Must follow BuildMachine, since it works on the rigidbody of the machine just created.
		SetRigidbodyKinematicState(machineObject);
		JointBuilder.Build(context.Muzzle, cubePairs, context.Muzzle);
		VehicleStore.SpawnCube(context.Anchors, chunkPart);
	}

	void DarkenParts(MachineContext context)
	{
		for (int i = 0; i < context.Parts.Count; i++)
		{
			Cube cube = context.Parts[i];
			// Each non-chassis cube gets a MachinePartDarkener, initialised and set to a health of
			// 1.
			if (cube.GetData().category != CubeCategory.Chassis)
			{
				GameObject cubeObject = context.Setup.GetObjectAtIndex(cube.Position);
				MachinePartDarkener machinePartDarkener = cubeObject.AddComponent<MachinePartDarkener>();
				machinePartDarkener.Initialize();
				machinePartDarkener.SetHealth(1f);
			}
		}
	}

	static void UpdateLayerForMachineCubes(FasterList<Transform> machineCubeTransforms)
	{
		foreach (Transform cube in machineCubeTransforms)
		{
			Transform[] cubeChildren = cube.GetComponentsInChildren<Transform>();
			foreach (Transform child in cubeChildren)
			{
				// Children on layer eight move to layer six. Every wheel collider is then put on
				// layer seven whatever its layer, so a wheel that started on eight ends on seven.
				if (child.gameObject.layer == PhysicsLayers.LayerIndexEight)
				{
					child.gameObject.layer = PhysicsLayers.LayerIndexSix;
				}
			}
			{
				WheelCollider[] wheelsCollidersChildren = cube.GetComponentsInChildren<WheelCollider>();
				foreach (WheelCollider child in wheelsCollidersChildren)
				{
					child.gameObject.layer = PhysicsLayers.LayerIndexSeven;
				}
			}
		}
	}

	void SetRigidbodyKinematicState(GameObject machineObject)
	{
		Rigidbody baseRigidbody = machineObject.rigidbody;
		
		if (baseRigidbody != null)
		{
			// When ReadyGate.IsLocked() is true, the rigidbody becomes dynamic with gravity right
			// away. Otherwise the same change waits for OnCountdownFinished, with the closure
			// holding this rigidbody.
			if (ReadyGate.IsLocked())
			{
				baseRigidbody.isKinematic = false;
				baseRigidbody.useGravity = true;
			}
			else
			{
				ReadyGate.OnCountdownFinished += () =>
				{
					baseRigidbody.isKinematic = false;
					baseRigidbody.useGravity = true;
				};
			}
		}
	}

	public void SpawnDummyVehicle(ref MachineContext context, Vector3 position, Quaternion rotation, out NodeTraversal traversal, out ChunkPart chunkPart)
	{
		CubeGridBuilder gridBuilder = new CubeGridBuilder(CubeFactory, CubeCatalog, PartBuilder);
		// The new storage must be assigned before BuildCubeGrid, because the grid is built into
		// it.
		context.Setup = new LocalChunkStorage();
		traversal = gridBuilder.BuildCubeGrid(context.Model.GetCubeMap(), context.Setup);
		context.Parts = new FasterList<Cube>(traversal.Traverse());
		context.Anchors = new FasterList<Transform>();
		FasterList<TransformCubePair> cubePairs = new FasterList<TransformCubePair>();
		DarkenParts(context);
		Cube drivingSeatCube = null;
		CollectCubeTransforms(context.Setup, context.Parts, context.Anchors, cubePairs, out context.Muzzle, out drivingSeatCube);
		Transform[] colliders = traversal.context.SpawnFromRoot(PhysicsLayers.LayerIndexNine, 10f, ObjectPool);
		chunkPart = BuildMachine(context, context.Anchors, context.Parts, colliders, position, rotation, context.Setup);
		JointBuilder.Build(context.Muzzle, cubePairs, context.Muzzle);
	}

	static void CollectCubeTransforms(ChunkStorage storage, FasterList<Cube> cubes, FasterList<Transform> cubeTransforms, FasterList<TransformCubePair> cubePairs, out Transform drivingSeat, out Cube drivingSeatCube)
	{
		drivingSeat = null;
		drivingSeatCube = null;
		// Walks from last to first, so cubePairs and cubeTransforms end up in reverse traversal
		// order. If several driving seats exist, the lowest index wins: with seats at 2 and 5,
		// index 5 is set first and then overwritten by 2.
		for (int i = cubes.Count - 1; i >= 0; i--)
		{
			Cube cube = cubes[i];
			Transform cubeTransform = storage.GetObjectAtIndex(cube.Position).transform;
			cubePairs.Add(new TransformCubePair(cubeTransform, cube));
			cubeTransforms.Add(cubeTransform);
			if (cube.GetData().cubeType == CubeTypeID.DrivingSeatCubeID)
			{
				drivingSeat = cubeTransform;
				drivingSeatCube = cube;
			}
		}
	}

	void AssignOwner(int playerId, MachineContext context)
	{
		for (int i = context.Parts.Count - 1; i >= 0; i--)
		{
			Cube cube = context.Parts[i];
			// Only weapon-category cubes have their holder's owner set, and each one is expected
			// to carry a BaseWeapon component.
			if (cube.GetData().weaponCategory != WeaponCategory.NotAWeapon)
			{
				Transform cubeTransform = context.Setup.GetObjectAtIndex(cube.Position).transform;
				BaseWeapon weapon = cubeTransform.GetComponent<BaseWeapon>();
				weapon.GetWeaponView().Holder.SetOwnerId(playerId);
			}
		}
		// The targeter is optional. Parts registration and the state change run whether or not it
		// is present.
		if (context.Targeter != null)
		{
			context.Targeter.SetOwnerId(playerId);
		}
		CombatService.RegisterMachine(playerId, context.Parts);
		context.StateChanged(false, true);
	}

	ChunkPart BuildMachine(MachineContext context, FasterList<Transform> cubeTransforms, FasterList<Cube> cubes, Transform[] colliders, Vector3 position, Quaternion rotation, ChunkStorage storage)
	{
		Vector3 offset = Vector3.zero;
		Vector3 center = VehicleConfig.center;
		// Only y changes: it drops by half the radius. Example: a centre of (0,2,0) and a radius
		// of 2 give (0,1,0), so position (10,0,10) yields an offset of (10,-1,10).
		center.y = (center - Vector3.one * VehicleConfig.radius * 0.5f).y;
		offset = position - center;
		return MachineFactory2.CreateMachine(context, cubeTransforms, cubes, colliders, offset, position, rotation, MonoFactory, storage);
	}
}
