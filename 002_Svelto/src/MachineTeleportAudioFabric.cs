/*
 * Plays teleport sound events on the target object through the Fabric EventManager. PlayAudio is a
 * coroutine, so nothing waits or plays unless the caller runs it, for example with StartCoroutine.
 */
using System.Collections;
using Fabric;
using UnityEngine;

public sealed class MachineTeleportAudioFabric : IMachineTeleportAudio
{
	public MachineTeleportAudioFabric()
	{
	}

	public IEnumerator PlayAudio(float initialWait, bool entireMachine, int numCubes, GameObject target)
	{
		yield return new WaitForSeconds(initialWait);
		if (entireMachine)
		{
			EventManager.Instance.PostEvent("TRIGGER_MACHINE_TELEPORTATION_FULL_LAUNCH", EventAction.PlaySound, null, target);
		}
		else if (numCubes != 1)
		{
			if (numCubes <= 10)
			{
				EventManager.Instance.PostEvent("TRIGGER_MACHINE_TELEPORTATION_AUTO_LAUNCH_MEDIUM", EventAction.PlaySound, null, target);
			}
			else
			{
				EventManager.Instance.PostEvent("TRIGGER_MACHINE_TELEPORTATION_AUTO_LAUNCH_LARGE", EventAction.PlaySound, null, target);
			}
		}
		yield break;
	}

	public void PlayDamagedCubeAudio(GameObject target)
	{
		EventManager.Instance.PostEvent("TRIGGER_CUBE_DAMAGED_SPAWN_WARNING", EventAction.PlaySound, null, target);
	}

	public void PlayExplodeRobotSound(GameObject target)
	{
		EventManager.Instance.PostEvent("PLAY_ROBOT_EXPLODE", EventAction.PlaySound, null, target);
	}
}
