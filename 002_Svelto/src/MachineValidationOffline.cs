/*
 * The EnterPlanetDialogue screen when the robot is checked offline before it enters a planet. It has no
 * view in this source, so it never shows.
 */
internal sealed class MachineValidationOffline : ViewlessScreen, IMachineValidation
{
    public override GuiScreens GetScreen()
    {
        return GuiScreens.EnterPlanetDialogue;
    }
}
