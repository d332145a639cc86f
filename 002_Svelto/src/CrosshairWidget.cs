/*
 * The battle crosshair in the HUD: holds the plasma charge bar and the rail-gun crosshair parts set
 * on its prefab. Once the local robot's weapons are known (WeaponTracker's ready event), it builds
 * the crosshair view for their kind: the charge bar for plasma cannons, the rail-gun cells for rail
 * guns; laser crosshairs need no view of their own.
 */
using Svelto.IoC;
using UnityEngine;

public sealed class CrosshairWidget : MonoBehaviour
{
    public GameObject lookGlass;
    public GameObject orientation;
    public PlasmaCrosshairInfo PlasmaCrosshair = new PlasmaCrosshairInfo();
    public RailGunCrosshairInfo RailGunCrosshair = new RailGunCrosshairInfo();

    IWeaponListener _view;

    [Inject]
    internal WeaponTracker WeaponTracker { private get; set; }

    void Start()
    {
        WeaponTracker.AddReadyListener(OnWeaponsReady);
    }

    void OnWeaponsReady()
    {
        if (_view != null)
            WeaponTracker.RemoveUpdatable(_view);
        _view = null;
        switch (WeaponTracker.GetWeaponKind())
        {
            case WeaponKind.Plasma:
                _view = new CrosshairChargeWidget(lookGlass, orientation, WeaponTracker, this);
                break;
            case WeaponKind.Rail:
                _view = new RailGunCrosshairView(lookGlass, orientation, WeaponTracker, this);
                break;
        }
    }

    void OnDestroy()
    {
        WeaponTracker.RemoveReadyListener(OnWeaponsReady);
        if (_view != null)
            WeaponTracker.RemoveUpdatable(_view);
    }
}
