/*
 * Updates the plasma crosshair's charge bar on each call. It reads a charge level, clamps it,
 * tracks whether charging is in progress, picks a colour for every charge sprite and sets the
 * bar's height through ChargeScale's y scale. Nothing happens when ChargeScale is null.
 */
using UnityEngine;

internal sealed class CrosshairChargeWidget : IWeaponListener
    {
        private PlasmaCrosshairInfo _plasmaChargeCrosshair;
        
        internal CrosshairChargeWidget(GameObject cs, GameObject cm, WeaponTracker cb, CrosshairWidget widget) : base(cs, cm, cb, widget)
        {
            _plasmaChargeCrosshair = widget.PlasmaCrosshair;
        }
        
        internal override void UpdateCrosshairView()
        {
            if (_plasmaChargeCrosshair.ChargeScale != null)
            {
                float i = mRailGunCrosshair.GetChargeLevel();
                // The lower bound keeps the y scale above zero. For example, 0 becomes 0.0001 and
                // 1.3 becomes 1.
                i = Mathf.Clamp(i, 0.0001f, 1);

                // Charging starts when the level drops below 1. Reaching 1 while charging ends it
                // and starts the charged-colour countdown.
                if (!_plasmaChargeCrosshair.isCharging)
                    _plasmaChargeCrosshair.isCharging = i < 1;
                else if (i >= 1)
                {
                    _plasmaChargeCrosshair.isCharging = false;
                    _plasmaChargeCrosshair.chargedColourTime = _plasmaChargeCrosshair.ChargedColourDuration;
                }

                Color colour = _plasmaChargeCrosshair.originalColour;

                // While the countdown is positive, the bar shows the charged colour at full height
                // whatever the level is. Each call subtracts the frame time from the countdown.
                if (_plasmaChargeCrosshair.chargedColourTime > 0)
                {
                    _plasmaChargeCrosshair.chargedColourTime -= Time.deltaTime;
                    colour = _plasmaChargeCrosshair.ChargedColour;
                    i = 1;
                }
                else if (_plasmaChargeCrosshair.isCharging)
                {
                    colour = _plasmaChargeCrosshair.ChargingColour;
                }

                for (int index = 0; index < _plasmaChargeCrosshair.chargeSprites.Length; index++)
                {
                    _plasmaChargeCrosshair.chargeSprites[index].color = colour;
                }

                Vector3 ls = _plasmaChargeCrosshair.ChargeScale.localScale;
                ls.y = i;
                _plasmaChargeCrosshair.ChargeScale.localScale = ls;
            }
        }
    }
