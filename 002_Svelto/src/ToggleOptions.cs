/// <summary>
/// Holds a single flag that is true on a fresh instance.
/// </summary>
internal sealed class ToggleOptions
{
    public bool enabled = true;
}
