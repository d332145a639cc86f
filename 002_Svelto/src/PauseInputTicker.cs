/*
 * Each tick, opens the pause menu through the screen manager when a named button goes down, unless
 * the manager's shortcut mode forbids keyboard input.
 */
using Framework.Tick;

internal sealed class PauseInputTicker : ITickable
{
	private GuiScreenManager _shortCutController;
	public PauseInputTicker(GuiScreenManager pShortCutController)
	{
		this._shortCutController = pShortCutController;
	}
	public void Tick(float delta)
	{
		if (this._shortCutController.GetShortCutMode() != ShortCutMode.NoKeyboardInputAllowed && UnityEngine.Input.GetButtonDown(StringDecoder.GetString(-62495729)))
		{
			this._shortCutController.OnShortCutPressed(GuiScreens.PauseMenu);
		}
	}
}
