/*
 * Reports to the injected room reporting controller whether the local player's robot is inside
 * this object's trigger collider (a team base's capture zone). OnTriggerStay raises a flag for any
 * physics step in which one of the robot's colliders overlaps the trigger. FixedUpdate compares
 * that flag with the previous step's value and calls SetEnabled only when it changes, then clears
 * the flag for the next step.
 */
using Svelto.IoC;
using UnityEngine;

public sealed class TeamBaseBehaviourClient : MonoBehaviour
{
	bool _hasBeenTriggered;
	bool _wasTriggered;

	ChunkRepository _chunkRepository;
	RoomReportingController _roomReportingController;

	[Inject]
	internal ChunkRepository BaseLookup { private get { return _chunkRepository; } set { _chunkRepository = value; } }
	[Inject]
	internal RoomReportingController StatusReporter { private get { return _roomReportingController; } set { _roomReportingController = value; } }

	void OnTriggerStay(Collider other)
	{
		if (IsTriggeredByBaseCube (other))
			_hasBeenTriggered = true;
	}

	void FixedUpdate()
	{
		if (_wasTriggered != _hasBeenTriggered)
			StatusReporter.SetEnabled (_hasBeenTriggered);

		_wasTriggered = _hasBeenTriggered;
		// Clearing the flag every step is what detects an exit: once no base cube stays inside,
		// nothing sets it again, so the next FixedUpdate sees a change to false.
		_hasBeenTriggered = false;
	}

	bool IsTriggeredByBaseCube(Collider other) 
	{
		var gameObjectContainingCollider = TransformUtility.FindRootGameObject (other.transform);
		int resourceCubeIndex = BaseLookup.GetMachineId (gameObjectContainingCollider);
		return BaseLookup.IsLocalPlayer (resourceCubeIndex);
	}
}
