/*
 * The EnterPlanetDialogue screen when the robot is checked by simulation before it enters a planet. It has no
 * view in this source, so it never shows.
 */
internal sealed class MachineValidationSim : ViewlessScreen, IMachineValidation
{
    public override GuiScreens GetScreen()
    {
        return GuiScreens.EnterPlanetDialogue;
    }
}
