/*
 * A crosshair part that follows the local robot's weapons: WeaponTracker gives it each frame's
 * charge, whether the weapons fire and whether they hit.
 */
internal abstract class IWeaponListener
{
    protected float charge;
    protected bool firing;
    protected bool hit;

    public void SetCharge(float charge)
    {
        this.charge = charge;
    }

    public void SetFiring(bool firing)
    {
        this.firing = firing;
    }

    public void SetHit(bool hit)
    {
        this.hit = hit;
    }
}
