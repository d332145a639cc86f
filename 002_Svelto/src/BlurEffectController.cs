/// <summary>
/// Toggles an InterfaceBlurEffect, searching the scene for one on first use when none was assigned.
/// </summary>
sealed class BlurEffectController
{
    public InterfaceBlurEffect blurEffect;

    public void SetBlurEnabled(bool enabled)
    {
        if (blurEffect == null)
            blurEffect = UnityEngine.Object.FindObjectOfType<InterfaceBlurEffect>();
        if (blurEffect != null)
        {
            blurEffect.EnableEffects(enabled);
        }
    }
}
