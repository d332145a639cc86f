/*
 * Stands in for NGUI's UIToggle: a checkbox, or a radio button when its group is not 0. It holds
 * its value; switching a grouped toggle on switches the other enabled toggles of its group off.
 * A click switches it over (a grouped toggle that is on stays on).
 */
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
    private static readonly List<UIToggle> list = new List<UIToggle>();

    public int group;
    private bool mValue;

    /// <summary>The collider that takes the toggle's clicks, or null.</summary>
    public Collider collider { get { return GetComponent<Collider>(); } }

    public bool value
    {
        get { return mValue; }
        set
        {
            if (value && group != 0)
                foreach (UIToggle toggle in list)
                    if (toggle != this && toggle.group == group)
                        toggle.mValue = false;
            mValue = value;
        }
    }

    /// <summary>
    /// The enabled toggle of the group that is on, or null.
    /// </summary>
    public static UIToggle GetActiveToggle(int group)
    {
        foreach (UIToggle toggle in list)
            if (toggle.group == group && toggle.mValue)
                return toggle;
        return null;
    }

    void OnClick()
    {
        if (group == 0 || !mValue)
            value = !mValue;
    }

    void OnEnable() { list.Add(this); }

    void OnDisable() { list.Remove(this); }
}
