/*
 * Stands in for the camera image effects of Unity's Standard Assets (SSAOEffect,
 * AntialiasingAsPostEffect, GlobalFog, BloomAndLensFlares, HDRBloomMode): plain behaviours that
 * hold whether they are on and, for bloom, the HDR mode; nothing is drawn.
 */
using UnityEngine;

public enum HDRBloomMode
{
    Auto,
    On,
    Off
}

public class SSAOEffect : MonoBehaviour
{
}

public class AntialiasingAsPostEffect : MonoBehaviour
{
}

public class GlobalFog : MonoBehaviour
{
}

public class BloomAndLensFlares : MonoBehaviour
{
    public HDRBloomMode hdr;
}
