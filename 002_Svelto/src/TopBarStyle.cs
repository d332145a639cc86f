/// <summary>
/// Top bar display styles, from Default at 0 through Expanded at 4.
/// </summary>
public enum TopBarStyle
{
    Default,
    OffScreen,
    FullScreenInterface,
    TimerHidden,
    Expanded
}
