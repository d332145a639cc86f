/*
 * The chat screen of the HUD shared by the garage and the battle: the HUD chat widget is its
 * view, registers itself here once injected and asks for the screen by GuiScreens.Chat. The screen
 * keeps whether the chat is open and selects the widget's chat while it is; then only Esc works
 * as a shortcut, so typed text reaches the chat.
 */
using Framework.ES;

internal sealed class SharedHudScreen : ScreenBase, IComponent, IHUDChatWidget
{
    bool _isOpen;
    HUDChatWidget _chatWidget;

    public void RegisterChatWidget(HUDChatWidget widget)
    {
        _chatWidget = widget;
    }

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
        _chatWidget.SetChatSelected(true);
        return ScreenResult.Opened;
    }

    public bool HideScreen()
    {
        _isOpen = false;
        _chatWidget.SetChatSelected(false);
        return true;
    }

    public bool IsScreenActive()
    {
        return _isOpen;
    }
}
