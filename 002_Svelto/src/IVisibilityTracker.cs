/// <summary>
/// Write-only hidden flag set on an object whose visibility is tracked.
/// </summary>
public interface IVisibilityTracker
{
    bool isHidden { set; }
}
