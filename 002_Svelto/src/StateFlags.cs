/// <summary>
/// Holds two flags, enabled and visible, set together on construction.
/// </summary>
internal sealed class StateFlags
{
    internal bool isEnabled;
    internal bool isVisible;

    internal StateFlags(bool isEnabled, bool isVisible)
    {
        this.isEnabled = isEnabled;
        this.isVisible = isVisible;
    }
}
