/*
 * Holds one quality level's effect choices, serialized so that ImageEffectsQualitySetter can list
 * one entry per level.
 */
using System;

[Serializable]
public sealed class ImageFXQSetting
{
    public BloomAndFlaresModes BloomAndFlares;
    public bool AA = true;
    public bool SSAOOn = true;
    public bool DeferredShading = true;
    public float CullingDistance = 100f;
}
