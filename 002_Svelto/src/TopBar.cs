/*
 * The top bar of the scene: it registers itself with the TopBarScreen on Start and shows the
 * display style it is given.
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
