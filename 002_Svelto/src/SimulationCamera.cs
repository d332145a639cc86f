/*
 * A camera of the battle scene, such as the minimap's.
 */
using UnityEngine;

internal sealed class SimulationCamera : MonoBehaviour
{
}
