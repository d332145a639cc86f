/// <summary>
/// Screen component reporting identity, top bar, shortcuts and modal flag, shown, hidden and
/// queried by GuiScreenManager; only a bar-only screen requests just the top-bar fill.
/// </summary>
internal interface ScreenBase : Framework.ES.IComponent {
    GuiScreens GetScreen();
    TopBarStyle GetTopBarStyle();
    ShortCutMode GetShortCutMode();
    bool IsModal();
    ScreenResult ShowScreen();
    bool HideScreen();
    bool IsScreenActive();
    bool RequestsOnlyTopBarFill() { return false; }
}
