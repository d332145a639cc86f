/*
 * Each tick turns shortcut button presses into screen requests on GuiScreenManager, following its
 * current shortcut mode. With NoKeyboardInputAllowed nothing is read; with AnyKeyClear any key
 * press sends GuiScreens.None; otherwise the named buttons are checked in a fixed order.
 */
using Framework.Tick;
using UnityEngine;

internal sealed class ShortcutInputTicker : ITickable
{
    private GuiScreenManager screenManager;

    public ShortcutInputTicker(GuiScreenManager screenManager) => this.screenManager = screenManager;

    public void Tick(float deltaTime)
    {
        if (this.screenManager.GetShortCutMode() == ShortCutMode.NoKeyboardInputAllowed)
            return;
        if (this.screenManager.GetShortCutMode() == ShortCutMode.AnyKeyClear)
        {
            if (!Input.anyKeyDown)
                return;
            this.screenManager.OnShortCutPressed(GuiScreens.None);
        }
        else if (Input.GetButtonDown(StringDecoder.GetString(-62512283)) || Input.GetButtonDown(StringDecoder.GetString(-62512368)))
            this.screenManager.OnShortCutPressed(GuiScreens.EnterPlanetDialogue);
        else if (Input.GetButtonDown(StringDecoder.GetString(-62512382)))
            this.screenManager.OnShortCutPressed(GuiScreens.CubeSelector);
        else if (Input.GetButtonDown(StringDecoder.GetString(-62512343)))
            this.screenManager.OnShortCutPressed(GuiScreens.CubeDepot);
        else if (Input.GetButtonDown(StringDecoder.GetString(-62512169)))
            this.screenManager.OnShortCutPressed(GuiScreens.TechTree);
        else if (Input.GetButtonDown(StringDecoder.GetString(-62512132)))
            this.screenManager.OnShortCutPressed(GuiScreens.GalaxyCash);
        else if (Input.GetButtonDown(StringDecoder.GetString(-62512153)))
            this.screenManager.OnShortCutPressed(GuiScreens.Garage);
        else if (Input.GetButtonDown(StringDecoder.GetString(-62512238)))
            this.screenManager.OnShortCutPressed(GuiScreens.BuyPremium);
        else if (Input.GetButtonDown(StringDecoder.GetString(-62512194)))
            this.screenManager.OnShortCutPressed(GuiScreens.Social);
        else if (Input.GetButtonDown(StringDecoder.GetString(-62512215)))
            this.screenManager.OnShortCutPressed(GuiScreens.AutoRepairDialogue);
        else if (Input.GetButtonDown(StringDecoder.GetString(-62495729)))
            this.screenManager.OnShortCutPressed(GuiScreens.PauseMenu);
        else
        {
            // GetButtonDown is true only on the frame the button goes down, so holding it does not
            // repeat the request.
            if (!Input.GetButtonDown(StringDecoder.GetString(-62512549)))
                return;
            this.screenManager.OnShortCutPressed(GuiScreens.RobotShop);
        }
    }
}
