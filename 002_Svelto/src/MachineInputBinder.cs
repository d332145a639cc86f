/*
 * Routes remote input snapshots to machines. Each snapshot entry, keyed by machine id, is pushed
 * as an InputFrame into that machine's input queue from SessionMachines, then copied onto every
 * wrapper registered for that id. The local player's own entry is skipped entirely.
 */
using System.Collections.Generic;

using Svelto.IoC;

sealed class MachineInputBinder
{
	[Inject]
	public SessionMachines MachineRepository { protected get; set; }
	[Inject]
	public ChunkRepository MachineLookup     { protected get; set; }

	/// <summary>
	/// Several wrappers may share one machine id, and each one receives the same values.
	/// </summary>
	Dictionary<int, List<MachineInputWrapperRemoteClient>> machinesToControl = new Dictionary<int, List<MachineInputWrapperRemoteClient>>();

	public void RegisterRemoteClient(int machineUniqueID, MachineInputWrapperRemoteClient controlTarget)
	{
		if (!machinesToControl.ContainsKey(machineUniqueID))
			machinesToControl[machineUniqueID] = new List<MachineInputWrapperRemoteClient>();

		machinesToControl[machineUniqueID].Add(controlTarget);
	}

	public void ApplyInputSnapshot(OrientationStore simulationData)
	{
		foreach (KeyValuePair<int, OrientationStore.OrientationState> simulatedMachineControllerData in simulationData.Orientations)
		{
			if (!MachineLookup.IsLocalPlayer(simulatedMachineControllerData.Key))
			{
				StoreValuesInBaseMachineControllers(simulatedMachineControllerData.Key, simulatedMachineControllerData.Value);

				// The indexer throws KeyNotFoundException if RegisterRemoteClient never ran for
				// this id, and by then the InputFrame push above has already happened.
				foreach (MachineInputWrapperRemoteClient inputWrapper in machinesToControl[simulatedMachineControllerData.Key])
				{
					// Fields are mapped by position, not by name: rotationX drives horizontalAxis,
					// isVisible drives moveUpwards, and so on, in the same order
					// StoreValuesInBaseMachineControllers uses for the InputFrame.
					inputWrapper.horizontalAxis = simulatedMachineControllerData.Value.rotationX;
					inputWrapper.forwardAxis    = simulatedMachineControllerData.Value.rotationY;
					inputWrapper.moveUpwards    = simulatedMachineControllerData.Value.isVisible;
					inputWrapper.moveDown       = simulatedMachineControllerData.Value.isActive;
					inputWrapper.pulseAR        = simulatedMachineControllerData.Value.isMirrored;
					inputWrapper.toggleLight    = simulatedMachineControllerData.Value.isSelected;
				}
			}
		}
	}

	void StoreValuesInBaseMachineControllers(int machineUniqueID, OrientationStore.OrientationState simulatedMachineControllerData)
	{
		var machineInput = MachineRepository.GetInputHistory(machineUniqueID);
		
		if (machineInput == null || simulatedMachineControllerData == null )
			return;
		
		InputFrame machine_ControllerState = new InputFrame();
		machine_ControllerState.horizontalAxis = simulatedMachineControllerData.rotationX;
		machine_ControllerState.forwardAxis = simulatedMachineControllerData.rotationY;
		machine_ControllerState.moveUpwards = simulatedMachineControllerData.isVisible;
		machine_ControllerState.moveDown = simulatedMachineControllerData.isActive;
		machine_ControllerState.pulseAR = simulatedMachineControllerData.isMirrored;
		machine_ControllerState.toggleLight = simulatedMachineControllerData.isSelected;
		
		machineInput.Push(machine_ControllerState);
	}
}
