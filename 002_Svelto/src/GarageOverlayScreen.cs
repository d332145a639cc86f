/*
 * The garage overlay screen, registered as the GalaxyCash screen (the currency panel over the garage). It has no view in this source, so it never shows.
 */
using Framework.ES;

internal sealed class GarageOverlayScreen : ScreenBase, IComponent
{
    public GuiScreens GetScreen()
    {
        return GuiScreens.GalaxyCash;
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
