/*
 * Stands in for NGUI's UIInput: a text field. It holds its value, its label, the validator that
 * typed characters would pass through, and which input is selected (has the keyboard focus).
 */
using UnityEngine;

public class UIInput : MonoBehaviour
{
    /// <summary>Returns the character to add in place of addedChar, or '\0' to refuse it.</summary>
    public delegate char OnValidate(string text, int charIndex, char addedChar);

    /// <summary>The input whose event is being handled.</summary>
    public static UIInput current;

    /// <summary>The input that has the keyboard focus, or null.</summary>
    public static UIInput selection;

    public UILabel label;
    public OnValidate onValidate;
    public string value = "";

    public bool isSelected
    {
        get { return selection == this; }
        set
        {
            if (value)
                selection = this;
            else if (selection == this)
                selection = null;
        }
    }
}
