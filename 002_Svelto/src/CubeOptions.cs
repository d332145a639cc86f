/// <summary>
/// Plain holder for a cube's distance range and its enabled, locked and visible flags; the
/// parameterless constructor leaves every field at zero or false.
/// </summary>
internal sealed class CubeOptions {
	public float MinDistance;

    public float MaxDistance;

    public bool IsEnabled;

    public bool IsLocked;

    public bool IsVisible;

    public CubeOptions (float minDistance, float maxDistance, bool isEnabled, bool isLocked, bool isVisible)
	{
		this.MinDistance = minDistance;
		this.MaxDistance = maxDistance;
		this.IsEnabled = isEnabled;
		this.IsLocked = isLocked;
		this.IsVisible = isVisible;
	}

	public CubeOptions ()
	{
	}
}
