/// <summary>
/// Keyboard shortcut levels, from NoKeyboardInputAllowed at 0 to AnyKeyClear at 4.
/// </summary>
public enum ShortCutMode
{
    NoKeyboardInputAllowed,
    OnlyEsc,
    OnlyGUINoSwitching,
    AllShortCuts,
	AnyKeyClear
}
