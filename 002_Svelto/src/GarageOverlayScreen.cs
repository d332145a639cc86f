/*
 * The garage overlay screen, registered as the GalaxyCash screen (the currency panel over the garage). It has no view in this source, so it never shows.
 */
internal sealed class GarageOverlayScreen : ViewlessScreen
{
    public override GuiScreens GetScreen()
    {
        return GuiScreens.GalaxyCash;
    }
}
