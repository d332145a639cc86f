/*
 * Component run during a world switch, with a fade flag, a priority, a duration and an isWorkshop
 * argument.
 */
using Framework.ES;

public interface IRunOnWorldSwitching : IComponent
{
    bool FadeIn { get; }

    int Priority { get; }

    float Duration { get; }

    void Execute(bool isWorkshop);
}
