/*
 * The sound of a robot's hover blades, added to every robot built outside the server.
 */
using UnityEngine;

internal sealed class MachineHoverBladeAudio : MonoBehaviour
{
}
