/*
 * The camera effect that blurs the scene behind a screen: on while enabled.
 */
using UnityEngine;

internal sealed class InterfaceBlurEffect : MonoBehaviour
{
    public void EnableEffects(bool enable)
    {
        enabled = enable;
    }
}
