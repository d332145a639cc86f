/// <summary>
/// Plain holder for a name together with two public flags, active and visible.
/// </summary>
internal sealed class ProfileData
{
    public string Name;

    public bool isActive;

    public bool isVisible;

    public ProfileData()
    {
    }
}
