/*
 * Stands in for NGUI's UIButton: a clickable widget. Disabling it disables its collider, so clicks
 * no longer reach it; without a collider it holds the value itself.
 */
using UnityEngine;

public class UIButton : MonoBehaviour
{
    private bool mIsEnabled = true;

    public bool isEnabled
    {
        get
        {
            Collider collider = GetComponent<Collider>();
            return collider != null ? collider.enabled : mIsEnabled;
        }
        set
        {
            Collider collider = GetComponent<Collider>();
            if (collider != null)
                collider.enabled = value;
            mIsEnabled = value;
        }
    }
}
