/*
 * The cube info screen, registered as the DailyPlayBonus screen. It has no view in this source, so it never shows.
 */
using Framework.ES;

internal sealed class CubeInfoScreen : ScreenBase, IComponent
{
    public GuiScreens GetScreen()
    {
        return GuiScreens.DailyPlayBonus;
    }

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
