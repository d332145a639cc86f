/*
 * The machine stats screen, registered as the BuyPremium screen. It has no view in this source, so it never shows.
 */
internal sealed class MachineStatsScreen : ViewlessScreen
{
    public override GuiScreens GetScreen()
    {
        return GuiScreens.BuyPremium;
    }
}
