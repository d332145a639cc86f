/*
 * The top bar of the scene: it registers itself with the TopBarScreen on Start and takes the
 * display style it is given, which the screen manager sets from each screen it opens (Default when
 * none is open): it is shown in every style but OffScreen. As a screen it is the expanded bar,
 * open while its style is Expanded.
 */
using Svelto.IoC;
using UnityEngine;

public sealed class TopBar : MonoBehaviour
{
    internal TopBarStyle displayStyle;

    [Inject]
    internal TopBarScreen Screen { private get; set; }

    void Start()
    {
        Screen.TopBarWidget = this;
    }

    public void SetDisplayStyle(TopBarStyle style)
    {
        displayStyle = style;
        gameObject.SetActive(style != TopBarStyle.OffScreen);
    }

    public void Show()
    {
        SetDisplayStyle(TopBarStyle.Expanded);
    }

    public void Hide()
    {
        SetDisplayStyle(TopBarStyle.Default);
    }

    public bool IsActive()
    {
        return displayStyle == TopBarStyle.Expanded;
    }
}
