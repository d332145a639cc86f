/*
 * Stands in for NGUI's UIPanel: groups widgets, fades them together and may clip them to a
 * region. It holds its alpha and its clip region (center x, y and size z, w); finalClipRegion is
 * that region, since nothing scrolls the panel.
 */
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    public float alpha = 1f;
    public Vector4 baseClipRegion;

    public Vector4 finalClipRegion { get { return baseClipRegion; } }
}
