/*
 * Darkens a robot part by the health it has left (1 is whole); a repair animation brings it back
 * to whole. Initialize may give the flash factor and rate of the darkening and the starting
 * health.
 */
using UnityEngine;

internal sealed class MachinePartDarkener : MonoBehaviour
{
    float _health = 1f;
    float _flashFactor;
    float _flashRate;

    public void Initialize()
    {
        SetHealth(1f);
    }

    public void Initialize(float flashFactor, float flashRate, float health)
    {
        _flashFactor = flashFactor;
        _flashRate = flashRate;
        SetHealth(health);
    }

    public void SetHealth(float health)
    {
        _health = Mathf.Clamp01(health);
    }

    public void PlayRepairAnimation()
    {
        SetHealth(1f);
    }
}
