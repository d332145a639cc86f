/*
 * The top bar widget of the screens: shown or hidden with its object, drawn in a TopBarStyle.
 */
using UnityEngine;

internal sealed class TopBar : MonoBehaviour
{
    private TopBarStyle displayStyle;

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public bool IsActive()
    {
        return gameObject.activeSelf;
    }

    public void SetDisplayStyle(TopBarStyle style)
    {
        displayStyle = style;
    }
}
