/*
 * The rail gun's crosshair: a little one while idle and a big one while scoped, each with its
 * parts faded by alpha, the sprites moved out by the inaccuracy, the charge arc and one cell per
 * gun; and the colours of charged and charging cells.
 */
using System;
using UnityEngine;

[Serializable]
public sealed class RailGunCrosshairInfo
{
    [Serializable]
    public sealed class CrossHairInfo
    {
        public GameObject[] transparencyParents = new GameObject[0];
        public GameObject moveableSpritesParent;
        public GameObject chargeParent;
        public UISprite[] chargedCells = new UISprite[0];
    }

    public GameObject littleParent;
    public GameObject bigParent;
    public CrossHairInfo littleInfo = new CrossHairInfo();
    public CrossHairInfo bigInfo = new CrossHairInfo();
    public float idleAlpha = 0.5f;
    public float activeAlpha = 1f;
    public Color chargedColour = Color.white;
    public Color chargingColour = Color.white;
    public float offsetAtMinAccuracy;
}
