/// <summary>
/// Screen component reporting identity, top bar, shortcuts, view, and modal or full-screen flags.
/// </summary>
internal interface ScreenBase : Framework.ES.IComponent {
    GuiScreens GetScreen();
    TopBarStyle GetTopBarStyle();
    ShortCutMode GetShortCutMode();
    bool IsTopBarVisible();
    ScreenResult GetCurrentView();
    bool IsModal();
    bool IsFullScreen();
}
