/*
 * The controls of a remote player's robot, as the last input snapshot from the server set them.
 */
using UnityEngine;

internal sealed class MachineInputWrapperRemoteClient : MonoBehaviour, IMachineControl
{
    public float horizontalAxis { get; set; }
    public float forwardAxis { get; set; }
    public bool moveUpwards { get; set; }
    public bool moveDown { get; set; }
    public float mouseX { get; set; }
    public float mouseY { get; set; }
    public float fire1 { get; set; }
    public bool pulseAR { get; set; }
    public bool toggleLight { get; set; }
}
