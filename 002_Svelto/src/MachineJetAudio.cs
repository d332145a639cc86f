/*
 * The sound of a robot's jets, added to every robot built outside the server.
 */
using UnityEngine;

internal sealed class MachineJetAudio : MonoBehaviour
{
}
