/*
 * Adapts SettingsScreen to the screen manager as a modal screen with the top bar off screen and
 * only Esc shortcuts; ShowScreen shows it and then raises onShown, and HideScreen always reports
 * success.
 */
using System;
using System.Runtime.CompilerServices;
using Framework.ES;

internal sealed class SettingsScreenComponent : ScreenBase, IComponent
{
    public SettingsScreen Screen;
    /// <summary>
    /// Starts with an empty handler, so onShown can be invoked even when no listener was added.
    /// </summary>
    private Action onShown = (Action)(() => { });

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddOnShown(Action callback) => this.onShown += callback;

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveOnShown(Action callback) => this.onShown -= callback;

    public GuiScreens GetScreen() => GuiScreens.SettingsScreen;

    public TopBarStyle GetTopBarStyle() => TopBarStyle.OffScreen;

    public ShortCutMode GetShortCutMode() => ShortCutMode.OnlyEsc;

    public bool IsModal() => true;

    public ScreenResult ShowScreen()
    {
        this.Screen.Show();
        this.onShown();
        return default(ScreenResult);
    }

    public bool HideScreen()
    {
        this.Screen.Hide();
        return true;
    }

    public bool IsScreenActive() => this.Screen.IsActive();
}
