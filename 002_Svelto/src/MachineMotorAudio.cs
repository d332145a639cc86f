/*
 * The sound of a robot's motor, added to every robot built outside the server.
 */
using UnityEngine;

internal sealed class MachineMotorAudio : MonoBehaviour
{
}
