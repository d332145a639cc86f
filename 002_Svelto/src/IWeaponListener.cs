/*
 * A crosshair part that follows the local robot's weapons: it registers with the WeaponTracker,
 * which gives it each frame's accuracy (the widest spread in degrees), whether the weapons fire and
 * whether they hit, then has it redraw its view and move its sprites out by the accuracy.
 */
using System.Collections.Generic;
using UnityEngine;

internal abstract class IWeaponListener
{
    protected GameObject lookGlass;
    protected GameObject orientation;
    protected WeaponTracker mRailGunCrosshair;
    protected CrosshairWidget crosshairWidget;
    protected float _accuracy;
    protected bool firing;
    protected bool hit;
    protected Color DefaultColor;
    protected List<SpriteAnchor> _rctMoveableSpritesPositionsAndTransform = new List<SpriteAnchor>();
    protected List<SpriteAnchor> _otherMoveableSpritesPositionsAndTransform = new List<SpriteAnchor>();

    protected IWeaponListener(GameObject lookGlass, GameObject orientation, WeaponTracker weaponTracker, CrosshairWidget crosshairWidget)
    {
        this.lookGlass = lookGlass;
        this.orientation = orientation;
        this.mRailGunCrosshair = weaponTracker;
        this.crosshairWidget = crosshairWidget;
        weaponTracker.AddUpdatable(this);
    }

    public void SetCharge(float charge)
    {
        this._accuracy = charge;
    }

    public void SetFiring(bool firing)
    {
        this.firing = firing;
    }

    public void SetHit(bool hit)
    {
        this.hit = hit;
    }

    internal virtual void UpdateCrosshairView()
    {
    }

    internal virtual void UpdateMovables()
    {
    }
}
