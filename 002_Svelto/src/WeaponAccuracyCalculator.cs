/*
 * Tracks two spread factors between 0 and 1 for one weapon, one growing with repeated firing and
 * the other with movement and aiming. Each Tick writes the base spread plus the factor-weighted
 * extra degrees to the weapon. Bind must run before any member that reads weapon or accuracy,
 * since it fetches both from the tracker's BaseWeapon component. RecoveryDelay and FiringWindow
 * are static and shared by every instance.
 */
using UnityEngine;

internal sealed class WeaponAccuracyCalculator
{
    public static float RecoveryDelay;

    public static float FiringWindow;

    private WeaponAccuracyTracker tracker;

    private float repeatFireFactor;

    private float movementFactor;

    private bool wasFiring;

    private float firingStartTime;

    private WeaponBase weapon;

    private WeaponAccuracy accuracy;

    public WeaponAccuracyCalculator(WeaponAccuracyTracker tracker)
    {
        this.tracker = tracker;
    }

    public bool CanFire()
    {
        return this.weapon.IsBursting();
    }

    public Cube GetCurrentItem()
    {
        return this.weapon.GetCurrentCube();
    }

    public float ComputeAccuracyDegrees()
    {
        // Weights each factor by its share of the extra degrees, which gives a value from 0 to 1
        // rather than degrees. With 2 movement and 6 repeat-fire degrees, a repeat factor of 0.5
        // and a movement factor of 1, the result is 0.5 * 0.75 + 1 * 0.25 = 0.625. A total of 0
        // returns 0 before any division.
        float total = this.accuracy.MovementInAccuracyDegrees + this.accuracy.RepeatFireInAccuracyTotalDegrees;
        if(total <= 0f)
        {
            return 0f;
        }

        float result = 0f;
        result += this.repeatFireFactor * (this.accuracy.RepeatFireInAccuracyTotalDegrees / total);
        return result + (this.movementFactor * ( this.accuracy.MovementInAccuracyDegrees / total ));
    }

    public bool IsTrackerDestroyed()
    {
        return ( this.tracker == null );
    }

    public void Bind()
    {
        this.weapon = this.tracker.GetComponent<BaseWeapon>().GetWeaponView();
        this.accuracy = this.weapon.Accuracy;
    }

    public void Tick()
    {
        // Both factors are updated before the spread is set, so this frame's firing and movement
        // count. With a base of 1, movement of 2 at factor 0.5 and repeat fire of 4 at factor
        // 0.25, the spread is 1 + 1 + 1 = 3.
        this.UpdateRepeatFire();
        this.UpdateMovement();
        this.weapon.SetSpread(this.accuracy.BaseInAccuracyDegrees + (this.movementFactor * this.accuracy.MovementInAccuracyDegrees) + (this.repeatFireFactor * this.accuracy.RepeatFireInAccuracyTotalDegrees));
        return;
    }

    private void UpdateRepeatFire()
    {
        if(this.weapon.Holder == null)
        {
            return;
        }

        // While firing, or within FiringWindow of the last shot, the factor rises by deltaTime /
        // decay time and reaches 1 after decay-time seconds. Otherwise, once RecoveryDelay has
        // passed since firing started, it falls by deltaTime / recovery time.
        if(this.weapon.Holder.HasFired || Time.time - this.weapon.GetLastFireTime() < FiringWindow)
        {
            if(this.repeatFireFactor < 1f && this.accuracy.RepeatFireInAccuracyDecayTime > 0f)
            {
                this.repeatFireFactor = Mathf.Clamp01(this.repeatFireFactor + (Time.deltaTime / this.accuracy.RepeatFireInAccuracyDecayTime));
            }
        }
        else if(Time.time - this.firingStartTime > RecoveryDelay && this.repeatFireFactor > 0f && this.accuracy.RepeatFireInAccuracyRecoveryTime > 0f)
        {
            this.repeatFireFactor = Mathf.Clamp01(this.repeatFireFactor - (Time.deltaTime / this.accuracy.RepeatFireInAccuracyRecoveryTime));
        }

        if(this.weapon.Holder.FiredThisFrame && this.accuracy.RepeatFireInAccuracyTotalDegrees > 0f)
        {
            // Each frame with a shot adds a fixed step; for example, 1 instant degree over 4 total
            // degrees adds 0.25.
            this.repeatFireFactor = Mathf.Clamp01(this.repeatFireFactor + this.accuracy.FireInstantAccuracyDecayDegrees / this.accuracy.RepeatFireInAccuracyTotalDegrees);
        }

        if(this.weapon.Holder.HasFired)
        {
            // firingStartTime is set only on the first frame of a firing streak, and wasFiring
            // resets on any frame without HasFired.
            if(!this.wasFiring)
            {
                this.firingStartTime = Time.time;
                this.wasFiring = true;
                return;
            }

            return;
        }

        this.wasFiring = false;
        return;
    }

    private void UpdateMovement()
    {
        float speedSqr, increase, ratio;
        bool increasing;
        float speed;
        Vector3 velocity = this.weapon.GetVelocity();
        speedSqr = velocity.sqrMagnitude;
        increase = 0f;
        increasing = false;
        // Speeds are compared squared to avoid a square root. Above the maximum, the factor rises
        // by deltaTime / decay time, or jumps to full when the decay time is not positive.
        if(speedSqr > this.accuracy.MovementMaxThresholdSpeed * this.accuracy.MovementMaxThresholdSpeed)
        {
            if(this.accuracy.MovementInAccuracyDecayTime > 0f)
            {
                increase = Mathf.Max(increase, Time.deltaTime / this.accuracy.MovementInAccuracyDecayTime);
                increasing = true;
            }
            else
            {
                increase = 1f;
                increasing = true;
            }
        }
        else if(speedSqr > this.accuracy.MovementMinThresholdSpeed * this.accuracy.MovementMinThresholdSpeed && this.accuracy.MovementInAccuracyDecayTime > 0f)
        {
            speed = this.weapon.GetVelocity().magnitude;
            // Between the thresholds, the factor rises only while it is below the speed's position
            // in the band; with thresholds 2 and 6 and a speed of 4, the ratio is 0.5.
            ratio = (speed - this.accuracy.MovementMinThresholdSpeed) / (this.accuracy.MovementMaxThresholdSpeed - this.accuracy.MovementMinThresholdSpeed);
            if(this.movementFactor < ratio)
            {
                increase = Mathf.Max(increase, Time.deltaTime / this.accuracy.MovementInAccuracyDecayTime);
                increasing = true;
            }
            else
            {
                increasing = false;
            }
        }

        // Aim changes use their own rates, and Max keeps the fastest of all the rising rates that
        // apply this frame.
        if(this.weapon.HasAimChanged())
        {
            if(this.accuracy.QuickRotationInAccuracyDecayTime > 0f)
            {
                increase = Mathf.Max(increase, Time.deltaTime / this.accuracy.QuickRotationInAccuracyDecayTime);
                increasing = true;
            }
        }
        else if(this.weapon.GetAimSpeed() > this.accuracy.GunRotationThresholdSlow * this.accuracy.GunRotationThresholdSlow && this.accuracy.SlowRotationInAccuracyDecayTime > 0f)
        {
            increase = Mathf.Max(increase, Time.deltaTime / this.accuracy.SlowRotationInAccuracyDecayTime);
            increasing = true;
        }

        // When nothing is raising it, the factor falls by deltaTime / recovery time, or resets to
        // 0 at once when that time is not positive.
        if(increasing)
        {
            this.movementFactor = Mathf.Clamp01(this.movementFactor + increase);
        }
        else if(this.accuracy.MovementInAccuracyRecoveryTime > 0f)
        {
            this.movementFactor = Mathf.Clamp01(this.movementFactor - (Time.deltaTime / this.accuracy.MovementInAccuracyRecoveryTime));
        }
        else
        {
            this.movementFactor = 0f;
        }

        return;
    }
}
