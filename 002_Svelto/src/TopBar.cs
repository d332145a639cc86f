/*
 * The top bar of the scene: it registers itself with the TopBarScreen on Start and shows the
 * display style it is given. As a screen it is the expanded bar, so it begins hidden until the
 * screen manager shows it; while it is shown, it is the only screen open.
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
        Hide();
    }

    public void SetDisplayStyle(TopBarStyle style)
    {
        displayStyle = style;
    }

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
}
