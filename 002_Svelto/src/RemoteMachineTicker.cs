/*
 * On a remote robot's main part: runs the robot's updater with the physics steps and the frames.
 */
using UnityEngine;

internal sealed class RemoteMachineTicker : MonoBehaviour
{
    public IMachineUpdater updater;

    void FixedUpdate()
    {
        updater.FixedTick(Time.fixedDeltaTime);
    }

    void Update()
    {
        updater.Tick(Time.deltaTime);
    }
}
