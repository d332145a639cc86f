/*
 * The blur behind the menus, on the scene's camera; the BlurEffectController turns it on and off.
 */
using UnityEngine;

internal sealed class InterfaceBlurEffect : MonoBehaviour
{
    internal bool effectsEnabled;

    public void EnableEffects(bool enable)
    {
        effectsEnabled = enable;
    }
}
