/*
 * A robot's headlight; MachineLightController finds the robot it belongs to from its transform.
 */
using UnityEngine;

namespace Simulation
{
    internal sealed class HeadLightSwitch : MonoBehaviour
    {
    }
}
