/*
 * The EnterPlanetDialogue screen when the robot is checked by simulation before it enters a planet. It has no
 * view in this source, so it never shows.
 */
using Framework.ES;

internal sealed class MachineValidationSim : IMachineValidation, ScreenBase, IComponent
{
    public GuiScreens GetScreen()
    {
        return GuiScreens.EnterPlanetDialogue;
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
