using System;
using System.Collections.Generic;
using Fabric;
using Svelto.IoC;

sealed class GuiScreenManager
{
   bool lockShortCutManager;
   Dictionary<GuiScreens, ScreenBase> guiShortCuts = new Dictionary<GuiScreens, ScreenBase> ();

   [Inject]
   public BlurEffectController TopBarControllerProperty { private get; set; }

   [Inject]
   public TopBarScreen TopBarStylerProperty { private get; set; }

   [Inject]
   public ICursorMode CursorModeProperty { private get; set; }

   [Inject]
   public InputRouter InputRouterProperty { private get; set; }

   Action onOpenGui = () => { };
   Action<GuiScreens> onCloseGui = (a) => { };
   ShortCutMode shortCutMode = ShortCutMode.AllShortCuts;

   public void AddMenuClosedListener (Action a)
   {
      onOpenGui += a;
   }

   public void RemoveMenuClosedListener (Action a)
   {
      onOpenGui -= a;
   }

   public void AddScreenOpenedListener (Action<GuiScreens> a)
   {
      onCloseGui += a;
   }

   public void RemoveScreenOpenedListener (Action<GuiScreens> a)
   {
      onCloseGui -= a;
   }

   public void RegisterScreens (ScreenBase[] guiShortCuts)
   {
      foreach (ScreenBase gsc in guiShortCuts) {
         this.guiShortCuts.Add (gsc.GetScreen (), gsc);
      }
   }

   public void SetShortCutMode (ShortCutMode shortCutMode)
   {
      this.shortCutMode = shortCutMode;
   }

   public ShortCutMode GetShortCutMode ()
   {
      return shortCutMode;
   }

   public bool IsInteractionAllowed ()
   {
      if (CursorModeProperty.currentMode == Mode.Free)
         return true;

      if (GetOpenScreen () == GuiScreens.TopBar)
         return true;

      return false;
   }

   public void RequestScreen (GuiScreens screen, GuiInputType input)
   {
      if (lockShortCutManager)
         return;

      if (screen == GuiScreens.PauseMenu && input == GuiInputType.Toggle) {
         if (FreeCursorRequested (GuiScreens.None)) {
            RequestScreen (GuiScreens.None, GuiInputType.Hide);
         } else {
            RequestScreen (GuiScreens.PauseMenu, GuiInputType.Show);
         }
      } else if (screen == GuiScreens.None || input == GuiInputType.Hide || (input == GuiInputType.Toggle && guiShortCuts [screen].IsScreenActive ())) {
         foreach (ScreenBase shown in guiShortCuts.Values)
            if (shown.IsScreenActive () && !shown.RequestsOnlyTopBarFill () && (screen == GuiScreens.None || shown.GetScreen () == screen))
               shown.HideScreen ();
         if (FreeCursorRequested (GuiScreens.None) || GetOpenScreen () == GuiScreens.None) {
            if (TopBarStylerProperty != null)
               TopBarStylerProperty.SetBarStyle (TopBarStyle.Default);
            SetShortCutMode (ShortCutMode.AllShortCuts);
            TopBarControllerProperty.SetBlurEnabled (false);
            SwitchCursorMode (Mode.Lock);
            
            EventManager.Instance.PostEvent(AudioFabricEvent.Name(AudioFabricGameEvents.UIMenuClosed));
            onOpenGui ();
         }
      } else if (input == GuiInputType.Show || (input == GuiInputType.Toggle && !guiShortCuts [screen].IsScreenActive ())) {
         ScreenResult result;
         if ((result = guiShortCuts [screen].ShowScreen ()) == ScreenResult.Opened) {
            FreeCursorRequested (screen);
            if (TopBarStylerProperty != null)
               TopBarStylerProperty.SetBarStyle (guiShortCuts [screen].GetTopBarStyle ());
            SetShortCutMode (guiShortCuts [screen].GetShortCutMode ());
            TopBarControllerProperty.SetBlurEnabled (guiShortCuts [screen].IsModal ());
            SwitchCursorMode (Mode.Free);
            EventManager.Instance.PostEvent(AudioFabricEvent.Name(AudioFabricGameEvents.UIMenuOpen));
            onOpenGui ();
         } else {
            onCloseGui (screen);
            if (result == ScreenResult.CloseAll) {
               RequestScreen (GuiScreens.None, GuiInputType.Hide);
            }
         }
      }
   }

   public void OnShortCutPressed (GuiScreens screen)
   {
      if (shortCutMode == ShortCutMode.AllShortCuts) { //normal shortcut handling
         RequestScreen (screen, GuiInputType.Toggle);
      } else if (shortCutMode == ShortCutMode.OnlyGUINoSwitching) { //guiscene switching disabled, but only hide open guis 
         if (screen != GuiScreens.BattleCountdown)
            RequestScreen (screen, GuiInputType.Toggle);
      } else if (shortCutMode == ShortCutMode.OnlyEsc) { //only pause menu and closing it (esc key)
         if (screen == GuiScreens.PauseMenu) {
            if (GetOpenScreen () == GuiScreens.None)
               RequestScreen (screen, GuiInputType.Toggle);
            else
               RequestScreen (GuiScreens.None, GuiInputType.Toggle);
         }
      } else if (shortCutMode == ShortCutMode.AnyKeyClear) {
         RequestScreen (GuiScreens.None, GuiInputType.Hide);
      }
   }

   public GuiScreens GetOpenScreen ()
   {
      foreach (KeyValuePair<GuiScreens, ScreenBase> kvp in guiShortCuts) {
         if (kvp.Value.IsScreenActive ())
            return kvp.Key;
      }
      return GuiScreens.None;
   }

   void SwitchCursorMode (Mode newMode)
   {
      if (newMode == CursorModeProperty.currentMode)
         return;
      if (newMode == Mode.Free)
         CursorModeProperty.PushFreeMode ();
      else
         CursorModeProperty.PopFreeMode ();
   }

   bool FreeCursorRequested (GuiScreens screen)
   {
      bool onlyBarRequested = false;
      bool currentRequested = false;

      foreach (KeyValuePair<GuiScreens, ScreenBase> kvp in guiShortCuts) {
         if (kvp.Value.IsScreenActive ()) {
            if (kvp.Key != screen) {
               if (kvp.Value.RequestsOnlyTopBarFill ()) {
                  onlyBarRequested = true;
               } else {
                  return false;
               }
            } else {
               currentRequested = true;
            }
         }
      }

      //Do not switch cursor mode when the same gui is requested multiple times.
      
      if (currentRequested)
         return false;

      return onlyBarRequested;
   }

   public void SetInputLocked (bool isLocked)
   {
      lockShortCutManager = isLocked;
   }
}
