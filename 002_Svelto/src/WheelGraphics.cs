/*
 * The drawn part of a robot's wheel, beside its CubeWheel and wheel collider.
 */
using UnityEngine;

internal sealed class WheelGraphics : MonoBehaviour
{
}
