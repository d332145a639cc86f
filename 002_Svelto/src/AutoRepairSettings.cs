/*
 * Holds the auto-repair on/off flag. After injection it is loaded from PlayerPrefs, where a
 * missing key means off. Each set saves it as 1 or 0 before OnValueChanged listeners hear the new
 * value.
 */
using Svelto.IoC;
using System;

public class AutoRepairSettings : ControllerBase
{
    public const string AUTO_REPAIR_ENABLED = "AutoRepairEnabled";

    public void OnDependenciesInjected()
    {
        _isAutoRepairEnabled = UnityEngine.PlayerPrefs.GetInt(AUTO_REPAIR_ENABLED, 0) == 1;
    }

    public event Action<bool> OnValueChanged = delegate { };

    public bool IsAutoRepairEnabled()
    {
        return _isAutoRepairEnabled;
    }

    public void SetAutoRepairEnabled(bool enabled)
    {
        _isAutoRepairEnabled = enabled;

        SaveData();

        OnValueChanged(enabled);
    }

    void SaveData()
    {
        UnityEngine.PlayerPrefs.SetInt(AUTO_REPAIR_ENABLED, _isAutoRepairEnabled ? 1 : 0);
    }

    private bool _isAutoRepairEnabled = false;
}
