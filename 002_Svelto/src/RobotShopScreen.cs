/*
 * Adapts the robot shop to a screen interface, reporting fixed screen, top-bar and shortcut
 * settings and passing show, hide and active queries to an injected RobotShopPresenter. Listeners
 * added through AddClosedListener are invoked at the end of ShowScreen.
 */
using System.Runtime.CompilerServices;

  internal sealed class RobotShopScreen : ScreenBase, Framework.ES.IComponent
    {
      private RobotShopPresenter services;
      private System.Action onClosed;
      [Svelto.IoC.Inject]
      internal RobotShopPresenter Services
      {
        // Set by injection. Show, hide and active queries dereference it, so it must be set before
        // any of them is called.
        private get
        {
          return this.services;
        }
        set
        {
          this.services = value;
        }
      }
      public RobotShopScreen() : base()
      {
        // Starting from an empty delegate lets ShowScreen invoke onClosed with no listeners
        // attached.
        this.onClosed = (System.Action) (() => {});
      }
      /// <summary>
      /// Synchronized locks the instance, so concurrent adds and removes do not lose each other's
      /// changes to the delegate.
      /// </summary>
      [MethodImpl(MethodImplOptions.Synchronized)]
      public void AddClosedListener(System.Action call)
      {
        this.onClosed = (System.Action) System.Delegate.Combine((System.Delegate) this.onClosed, (System.Delegate) call);
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      public void RemoveClosedListener(System.Action call)
      {
        this.onClosed = (System.Action) System.Delegate.Remove((System.Delegate) this.onClosed, (System.Delegate) call);
      }
      public GuiScreens GetScreen()
      {
        return GuiScreens.RobotShop;
      }
      public TopBarStyle GetTopBarStyle()
      {
        return TopBarStyle.FullScreenInterface;
      }
      public ShortCutMode GetShortCutMode()
      {
        return ShortCutMode.OnlyGUINoSwitching;
      }
      public bool IsModal()
      {
        return false;
      }
      public ScreenResult ShowScreen()
      {
        ScreenResult toReturn = this.Services.OpenRobotShop();
        // Listeners fire right after OpenRobotShop returns, inside ShowScreen, and not from
        // HideScreen.
        this.onClosed();
        return toReturn;
      }
      public bool HideScreen()
      {
        return this.Services.CloseRobotShop();
      }
      public bool IsScreenActive()
      {
        return this.Services.IsShopActive();
      }
    }
