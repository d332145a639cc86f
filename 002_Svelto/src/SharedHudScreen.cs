/*
 * The chat screen of the HUD shared by the garage and the battle: the HUD chat widget is its
 * view and asks for it by GuiScreens.Chat. The screen keeps whether the chat is open; while it is,
 * only Esc works as a shortcut, so typed text reaches the chat.
 */
using Framework.ES;

internal sealed class SharedHudScreen : ScreenBase, IComponent
{
    bool _isOpen;

    public GuiScreens GetScreen()
    {
        return GuiScreens.Chat;
    }

    public TopBarStyle GetTopBarStyle()
    {
        return TopBarStyle.Default;
    }

    public ShortCutMode GetShortCutMode()
    {
        return ShortCutMode.OnlyEsc;
    }

    public bool IsModal()
    {
        return false;
    }

    public ScreenResult ShowScreen()
    {
        _isOpen = true;
        return ScreenResult.Opened;
    }

    public bool HideScreen()
    {
        _isOpen = false;
        return true;
    }

    public bool IsScreenActive()
    {
        return _isOpen;
    }
}
