/*
 * The Galaxy Cash screen (the currency shop over the garage) and its shop controller: the ATM view
 * of the scene registers itself on Start. Opening shows the view, switched to Steam's purchase when
 * the game runs on Steam, and lists the price points CashPointLoader loads in the currency set (USD
 * until one is set; its name stands for both its label and its code). The offer the player picks is
 * bought through BuyCoinsService: a Steam order it answers is finalised and the wallet reloaded; a
 * refusal shows the error window.
 */
using System;
using Framework.ES;
using Mothership;
using Svelto.IoC;
using Svelto.ServiceLayer;

internal sealed class GarageOverlayScreen : ScreenBase, IComponent, IShopController
{
    IGalaxyCashATMView _view;
    RealMoneyCurrency _currency;
    Action _onOpened = delegate { };
    Action _onClosed = delegate { };

    [Inject]
    internal IServiceRequestFactory RequestFactory { private get; set; }

    [Inject]
    internal IWallet Wallet { private get; set; }

    public GuiScreens GetScreen()
    {
        return GuiScreens.GalaxyCash;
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
        return true;
    }

    public ScreenResult ShowScreen()
    {
        Open();
        return ScreenResult.Opened;
    }

    public bool HideScreen()
    {
        _view.Hide();
        _onClosed();
        return true;
    }

    public bool IsScreenActive()
    {
        return _view.IsActive();
    }

    public void AddOpenedListener(Action listener)
    {
        _onOpened += listener;
    }

    public void AddClosedListener(Action listener)
    {
        _onClosed += listener;
    }

    public void SetView(IGalaxyCashATMView view)
    {
        _view = view;
    }

    public void SetCurrency(RealMoneyCurrency currency)
    {
        _currency = currency;
    }

    public void Open()
    {
        _view.Show();
        if (PlatformManager.Instance.RunningOnSteam())
            _view.SwitchToSteam();
        else
            _view.SwitchToStandard();
        RequestFactory.Create<ICashPointLoader>().SetAnswer(new ServiceAnswer<GalaxyCashEntryPointTable>(delegate (GalaxyCashEntryPointTable table)
        {
            _view.DisplayGalaxyCashEntryPoints(table, _currency.ToString(), _currency.ToString());
        }, ErrorWindow.ShowStandardErrorWindow)).Execute();
        _onOpened();
    }

    public void SetOffer(LobbyInvite offer)
    {
        RequestFactory.Create<IBuyCoinsRequest, LobbyInvite>(offer).SetAnswer(new ServiceAnswer<SteamPurchaseOrder>(delegate (SteamPurchaseOrder order)
        {
            RequestFactory.Create<IFinaliseSteamTransactionRequest, ulong>(order.orderId).SetAnswer(new ServiceAnswer(delegate
            {
                RequestFactory.Create<LoadWalletRequest>().SetAnswer(new ServiceAnswer<Balance>(Wallet.SetBalance, ErrorWindow.ShowStandardErrorWindow)).Execute();
            }, ErrorWindow.ShowStandardErrorWindow)).Execute();
        }, ErrorWindow.ShowStandardErrorWindow)).Execute();
    }
}
