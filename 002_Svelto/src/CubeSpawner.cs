/*
 * Sets up a spawned player machine. InitializeCube first stores the root and computes bounds;
 * SpawnCube then attaches input, movement, teleport, audio, aim and weapon-tracking components to
 * the part's game object and its root, and finally hands the root to spawn listeners.
 * Collaborators arrive through property injection and are read only inside the class. Spawn and
 * index-change listeners are kept as multicast delegates that start as no-ops.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Framework.Tick;
using Svelto.Context;
using Svelto.DataStructures;
using Svelto.IoC;
using UnityEngine;

internal sealed class CubeSpawner {
	private Action<GameObject> _onInitialized;

	private Action<int> _onIndexChanged;

	private CubeBoundsCalculator cubeView;

	private AimTelemetry cubeData;

	private MonoBehaviourFactory monoBehaviourFactory;

	private ITicker ticker;

	public CubeSpawner ()
	{
		// Both delegates start as empty handlers, so SpawnCube and NotifyIndex can invoke them
		// with no null check, even after every added listener has been removed.
		this._onInitialized = delegate (GameObject _)
		{
		};
		this._onIndexChanged = delegate (int _)
		{
		};
	}

	/// <summary>
	/// Synchronized locks this instance, so concurrent add and remove calls cannot lose a listener
	/// while the delegate is rebuilt.
	/// </summary>
	[MethodImpl (MethodImplOptions.Synchronized)]
	public void AddSpawnListener (Action<GameObject> act)
	{
		this._onInitialized = (Action<GameObject>)Delegate.Combine (this._onInitialized, act);
	}

	[MethodImpl (MethodImplOptions.Synchronized)]
	public void RemoveSpawnListener (Action<GameObject> act)
	{
		this._onInitialized = (Action<GameObject>)Delegate.Remove (this._onInitialized, act);
	}

	[MethodImpl (MethodImplOptions.Synchronized)]
	public void AddIndexListener (Action<int> act)
	{
		this._onIndexChanged = (Action<int>)Delegate.Combine (this._onIndexChanged, act);
	}

	[MethodImpl (MethodImplOptions.Synchronized)]
	public void RemoveIndexListener (Action<int> act)
	{
		this._onIndexChanged = (Action<int>)Delegate.Remove (this._onIndexChanged, act);
	}

	[Inject]
	public CubeBoundsCalculator CubeView {
		private get {
			return this.cubeView;
		}
		set {
			this.cubeView = value;
		}
	}

	[Inject]
	public AimTelemetry CubeData {
		private get {
			return this.cubeData;
		}
		set {
			this.cubeData = value;
		}
	}

	[Inject]
	public MonoBehaviourFactory ComponentFactory {
		private get {
			return this.monoBehaviourFactory;
		}
		set {
			this.monoBehaviourFactory = value;
		}
	}

	[Inject]
	public ITicker Ticker {
		private get {
			return this.ticker;
		}
		set {
			this.ticker = value;
		}
	}

	public void InitializeCube (Transform root, Cube cube, FasterList<Cube> cubes)
	{
		// Root must be set here before SpawnCube runs, because SpawnCube passes CubeView.root to
		// PopulateCubeControls; bounds over all cubes are computed before the extents of the given
		// cube.
		this.CubeView.root = root;
		this.CubeView.ComputeBounds (cubes);
		this.CubeView.ComputeExtents (cube, cubes);
	}

	public void SpawnCube (FasterList<Transform> cubeTransforms, ChunkPart part)
	{
        GameObject cube = part.skin.gameObject;
        GameObject rootObject = TransformUtility.FindRootGameObject(cube.transform);
		// Targets is replaced by a fresh list holding only this part, which drops any targets from
		// an earlier spawn.
		this.CubeData.Targets = new List<ChunkPart>();
		this.CubeData.Targets.Add (part);
        
        part.skin.gameObject.AddComponent<CollisionAudio>();

		MachineInputWrapper machineInputWrapper = this.ComponentFactory.Build<MachineInputWrapper> (() => cube.AddComponent<MachineInputWrapper> ());
		this.ComponentFactory.Build<WorldSwitchTeleport> (() => cube.transform.parent.gameObject.AddComponent<WorldSwitchTeleport> ());
		new HoverCarController ().Initialize (cube, machineInputWrapper, this.Ticker);
		cube.name = "Player";
		AutomaticButtonAssignment automaticButtonAssignment = new AutomaticButtonAssignment ();
		automaticButtonAssignment.PopulateCubeControls (this.CubeView.root, cubeTransforms);
        this.CubeData.Aim = this.ComponentFactory.Build<PlayerWeaponRaycast> (() => rootObject.AddComponent<PlayerWeaponRaycast> ());

        this.AddWeaponTrackers (cube);

        Analytics.TrackHintShown ();

        // Listeners run last and receive the root object, so every component added above already
        // exists when they see it.
        this._onInitialized (rootObject);
	}


    private void AddWeaponTrackers(GameObject cube)
    {
        GameObject gameObject = cube;


        // GetComponentsInChildren also searches the cube itself, so each weapon found on it or
        // below gets its own accuracy tracker; the crosshair tracker and teleport component are
        // added once, on the cube.
        BaseWeapon[] componentsInChildren = gameObject.GetComponentsInChildren<BaseWeapon>();
        for (int i = 0; i < componentsInChildren.Length; i++)
        {
            BaseWeapon baseWeapon = componentsInChildren[i];
            baseWeapon.gameObject.AddComponent<WeaponAccuracyTracker>();
        }
        this.ComponentFactory.Build<CrosshairWeaponTracker>(new Func<CrosshairWeaponTracker>(() => gameObject.AddComponent<CrosshairWeaponTracker>()));


        gameObject.AddComponent<LocallyControlTeleportAway>();
    }

	public void NotifyIndex (int updateData)
	{
		this._onIndexChanged (updateData);
	}
}
