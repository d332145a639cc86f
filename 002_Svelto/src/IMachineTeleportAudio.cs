/*
 * Machine audio: PlayAudio returns an IEnumerator that can run as a coroutine after an initial
 * wait, and separate calls play damaged-cube and explosion sounds.
 */
using System.Collections;
using UnityEngine;

public interface IMachineTeleportAudio
{ 
	IEnumerator PlayAudio(float initialWait, bool entireMachine, int numCubes, GameObject target);
	void PlayDamagedCubeAudio(GameObject target);
	void PlayExplodeRobotSound(GameObject target);
}
