/*
 * The garage screen: showing it enters the garage through the GarageController and, once it is
 * open, tells the ready listeners; hiding it leaves the garage and tells the back listeners. It is
 * open while the garage view is.
 */
using System;
using System.Runtime.CompilerServices;
using Framework.ES;
using Svelto.IoC;

internal sealed class GarageScreenComponent : ScreenBase, IComponent
{
    Action _onReady = delegate { };
    Action _onBack = delegate { };

    [Inject]
    internal GarageController Garage { private get; set; }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddReadyListener(Action listener) { _onReady += listener; }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveReadyListener(Action listener) { _onReady -= listener; }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddBackListener(Action listener) { _onBack += listener; }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveBackListener(Action listener) { _onBack -= listener; }

    public GuiScreens GetScreen()
    {
        return GuiScreens.Garage;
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
        return true;
    }

    public ScreenResult ShowScreen()
    {
        ScreenResult result = Garage.TryEnterGarage();
        if (result == ScreenResult.Opened)
            _onReady();
        return result;
    }

    public bool HideScreen()
    {
        if (!Garage.TryLeaveGarage())
            return false;
        _onBack();
        return true;
    }

    public bool IsScreenActive()
    {
        return Garage.IsGarageActive();
    }
}
