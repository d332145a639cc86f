/*
 * Component MainLevel adds to its root, given the screen manager; no engine or caller uses a
 * member of it yet.
 */
using Framework.ES;

internal sealed class RobosimulationSystem : IComponent
{
    GuiScreenManager _screens;

    public RobosimulationSystem(GuiScreenManager screens)
    {
        _screens = screens;
    }
}
