/*
 * Stands in for NGUI's UISlider: a progress bar or slider; it holds its value, kept from 0 to 1.
 */
using UnityEngine;

public class UISlider : MonoBehaviour
{
    private float mValue = 1f;

    public float value
    {
        get { return mValue; }
        set { mValue = Mathf.Clamp01(value); }
    }

    /// <summary>
    /// Redraws the bar from its value; nothing is drawn, so there is nothing to do.
    /// </summary>
    public void ForceUpdate() { }
}
