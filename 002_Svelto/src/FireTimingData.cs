/*
 * Holds weapon timing and zoom tuning as inspector-editable obscured floats and, once at Start,
 * copies them into static settings on TargetPicker, ComboDecayTracker, WeaponCharger and
 * WeaponAccuracyCalculator. Each array or scalar goes to exactly one setter, so those classes only
 * see values as they stood when Start ran.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using Svelto.IoC;

sealed public class FireTimingData : MonoBehaviour
{
    ScopeController _injectedContext;
    
    [Inject]
    internal ScopeController InjectedContext
    {
        set {_injectedContext = value;}
        private get { return _injectedContext;}
    }

    /// <summary>
    /// Five entries, falling from 0.5 to 0.2, handed whole to TargetPicker.SetSpreadTable.
    /// </summary>
    public ObscuredFloat[] groupFirePeriod = {
        0.5f,
        0.385f,
        0.31f,
        0.258f,
        0.2f
    };

    public ObscuredFloat[] plasmaFirePeriod = {
        2.0f, 
        3.6f,
        4.86f,
        5.832f,
        6.56f,
        7.08f,
    };

    public ObscuredFloat plasmaFlamFirePeriod = 0.015f;

    /// <summary>
    /// The first entry (20) differs from the rest (0.3); the array is handed whole to
    /// WeaponCharger.SetChargeTimes.
    /// </summary>
    public ObscuredFloat[] railFirePeriod = {
        20.0f,
        0.3f,
        0.3f,
        0.3f,
        0.3f,
        0.3f,
    };

    public ObscuredFloat[] railReloadDuration = {
        8.0f,
        12.0f,
        15.0f,
        17.5f,
        19.0f,
        20.0f,
    };

    public ObscuredFloat accuracyNonRecoverTime = 0.2f;
    public ObscuredFloat accuracyDecayTime = 0.1f;
   
    public ObscuredFloat laserCannonZoomedFoV = 60.0f;
    public ObscuredFloat plasmaCannonZoomedFoV = 45.0f;
    public ObscuredFloat railGunZoomedFov = 15.0f;

	/// <summary>
	/// Runs once, so inspector edits made later are not pushed again.
	/// </summary>
	public void Start ()
    {
        ApplyFireTimingData();
	}


    /// <summary>
    /// Each static receiver gets its values in one place; a new field needs its own line here to
    /// have any effect.
    /// </summary>
    void ApplyFireTimingData()
    {
        TargetPicker.SetSpreadTable(groupFirePeriod);
        TargetPicker.AimSpread = laserCannonZoomedFoV;

        ComboDecayTracker.SetPenaltyDuration(plasmaFlamFirePeriod);
        ComboDecayTracker.SetThresholds(plasmaFirePeriod);
        ComboDecayTracker.SharedMultiplier = plasmaCannonZoomedFoV;

        WeaponCharger.SetChargeTimes(railFirePeriod);
        WeaponCharger.SetReserveChargeTimes(railReloadDuration);
        WeaponCharger.ChargeRate = railGunZoomedFov;

        WeaponAccuracyCalculator.RecoveryDelay = accuracyNonRecoverTime;
        WeaponAccuracyCalculator.FiringWindow = accuracyDecayTime;
    }
}
