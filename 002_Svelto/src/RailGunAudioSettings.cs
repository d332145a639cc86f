/*
 * The sounds of a rail gun's charge (charging, fully charged, charge complete) and how much the
 * charging sound's pitch rises.
 */
internal sealed class RailGunAudioSettings
{
    public string chargeSound;
    public string fullyChargedSound;
    public string chargeCompleteSound;
    public float pitchChange;
}
