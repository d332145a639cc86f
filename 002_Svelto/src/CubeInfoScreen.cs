/*
 * The cube info screen, registered as the DailyPlayBonus screen. It has no view in this source, so it never shows.
 */
internal sealed class CubeInfoScreen : ViewlessScreen
{
    public override GuiScreens GetScreen()
    {
        return GuiScreens.DailyPlayBonus;
    }
}
