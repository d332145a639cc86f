/// <summary>
/// What ScreenBase.ShowScreen did: Opened (the manager then takes over top bar, shortcuts, blur
/// and cursor; the default value), None (shown or handled without that), NotShown, or CloseAll
/// (close every screen).
/// </summary>
public enum ScreenResult
{
    Opened,
    None,
    NotShown,
    CloseAll
}
