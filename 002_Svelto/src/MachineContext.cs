/*
 * Groups the references for one machine into a single object: model, cube parts, anchors, slots,
 * raycaster, root object, remote inputs and other components. It has no behaviour of its own.
 */
using System;
using System.Collections.Generic;
using Svelto.DataStructures;
using UnityEngine;

internal sealed class MachineContext
{
	public MachineModel Model;
	
	public FasterList<Cube> Parts;
	
	public FasterList<Transform> Anchors;
	
	public List<ChunkPart> Slots;
	
	public WeaponRaycast Raycaster;
	
	public GameObject Root;
	
	public List<MachineInputWrapperRemoteClient> RemoteInputs;
	
	public Dictionary<uint, IWeaponTargetFilter> ChildrenById;
	
	public BoundsColliderSpawner Controller;
	
	public ChunkStorage Setup;
	
	public FireTiming Targeter;
	
	public Transform Muzzle;
	
	public Action<bool, bool> StateChanged;
}
