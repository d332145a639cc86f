/// <summary>
/// Posts rail gun charge sounds as Fabric events on a given GameObject. The three event names start
/// from StringDecoder lookups and, like the pitch step, are replaced by ApplySettings. A charge
/// starts the charge sound at pitch 1, and its pitch rises with the charge. Completion either plays
/// the complete sound alone or first stops the charge sound.
/// </summary>
internal sealed class RailGunAudio {
    private string chargeSound = StringDecoder.GetString(-62467317);
    private string fullyChargedSound = StringDecoder.GetString(-62467286);
    private string chargeCompleteSound = StringDecoder.GetString(-62467121);
    private float pitchChange = 0.15f;
    public void ApplySettings(RailGunAudioSettings settings) {
        chargeSound = settings.chargeSound;
        fullyChargedSound = settings.fullyChargedSound;
        chargeCompleteSound = settings.chargeCompleteSound;
        pitchChange = settings.pitchChange;
    }
    public void PlayChargeStart(UnityEngine.GameObject source) {
        Fabric.EventManager.Instance.PostEvent(chargeSound, Fabric.EventAction.PlaySound, null, source);
        Fabric.EventManager.Instance.PostEvent(chargeSound, Fabric.EventAction.SetPitch, 1f, source);
    }
    public void UpdateChargePitch(float charge, UnityEngine.GameObject source) {
        // Pitch grows linearly and is not clamped. With pitchChange 0.15, a charge of 0.5 gives
        // 1.075 and a charge of 1 gives 1.15.
        float pitch = 1f + charge * pitchChange;
        Fabric.EventManager.Instance.PostEvent(chargeSound, Fabric.EventAction.SetPitch, pitch, source);
    }
    public void PlayChargeComplete(UnityEngine.GameObject source) {
        Fabric.EventManager.Instance.PostEvent(chargeCompleteSound, Fabric.EventAction.PlaySound, null, source);
    }
    public void StopChargeAndComplete(UnityEngine.GameObject source) {
        Fabric.EventManager.Instance.PostEvent(chargeSound, Fabric.EventAction.StopSound, null, source);
        Fabric.EventManager.Instance.PostEvent(chargeCompleteSound, Fabric.EventAction.PlaySound, null, source);
    }
    public void PlayFullyCharged(UnityEngine.GameObject source) {
        Fabric.EventManager.Instance.PostEvent(fullyChargedSound, Fabric.EventAction.PlaySound, null, source);
    }
}
