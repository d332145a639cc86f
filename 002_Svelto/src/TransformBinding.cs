/*
 * Pairs a Unity Transform with a Cube in two public, reassignable fields.
 */
using UnityEngine;

sealed class TransformBinding
{
	public Transform MachineTransform;
	public Cube      Machine;

	internal TransformBinding(Transform machineTransform, Cube machine)
	{
		MachineTransform = machineTransform;
		Machine          = machine;
	}
}
