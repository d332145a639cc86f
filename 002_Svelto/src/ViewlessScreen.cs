/*
 * A registered screen that has no view in this source: it never shows, so opening it reports
 * NotShown and it is never active.
 */
using Framework.ES;

internal abstract class ViewlessScreen : ScreenBase, IComponent
{
    public abstract GuiScreens GetScreen();

    public TopBarStyle GetTopBarStyle()
    {
        return TopBarStyle.Default;
    }

    public ShortCutMode GetShortCutMode()
    {
        return ShortCutMode.OnlyEsc;
    }

    public bool IsModal()
    {
        return true;
    }

    public ScreenResult ShowScreen()
    {
        return ScreenResult.NotShown;
    }

    public bool HideScreen()
    {
        return false;
    }

    public bool IsScreenActive()
    {
        return false;
    }
}
