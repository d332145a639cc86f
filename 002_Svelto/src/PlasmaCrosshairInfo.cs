/*
 * The plasma cannon's charge bar in the crosshair: the bar scaled by the charge, its sprites and
 * their colours (charging, just charged for a while, otherwise the original colour).
 */
using System;
using UnityEngine;

[Serializable]
public sealed class PlasmaCrosshairInfo
{
    public Transform ChargeScale;
    public UISprite[] chargeSprites = new UISprite[0];
    public Color originalColour = Color.white;
    public Color ChargingColour = Color.white;
    public Color ChargedColour = Color.white;
    public float ChargedColourDuration;

    [NonSerialized] public bool isCharging;
    [NonSerialized] public float chargedColourTime;
}
