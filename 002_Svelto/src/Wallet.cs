/*
 * The player's balance: RP (soft currency) and GC (hard currency). Every change is told to the
 * listeners as (RP, GC) and kept in GameDataCache.statIds, where the services with a balance in
 * their reply cache it too. The balance loads from the server once the wallet is injected; a
 * refresh takes the balance last cached and tells it to the listeners.
 */
using System;
using Mothership;
using Svelto.IoC;
using Svelto.ServiceLayer;

internal sealed class Wallet : IWallet, ControllerBase
{
    Balance _balance;
    Action<uint, uint> _onWalletChanged = delegate { };

    [Inject]
    internal IServiceRequestFactory RequestFactory { private get; set; }

    public void OnDependenciesInjected()
    {
        RequestFactory.Create<LoadWalletRequest>().SetAnswer(new ServiceAnswer<Balance>(SetBalance, ErrorWindow.ShowStandardErrorWindow)).Execute();
    }

    public void AddWalletChangedListener(Action<uint, uint> refreshFunction)
    {
        _onWalletChanged += refreshFunction;
    }

    public void RemoveWalletChangedListener(Action<uint, uint> refreshFunction)
    {
        _onWalletChanged -= refreshFunction;
    }

    public void AddBalance(Balance balance)
    {
        _balance.softCurrency += balance.softCurrency;
        _balance.hardCurrency += balance.hardCurrency;
        Changed();
    }

    public void SetBalance(Balance balance)
    {
        _balance = balance;
        Changed();
    }

    public void SetRPBalance(uint balanceRP)
    {
        _balance.softCurrency = balanceRP;
        Changed();
    }

    public void RefreshBalance(Action onSuccess)
    {
        if (GameDataCache.statIds != null)
            _balance = new Balance(GameDataCache.statIds[0], GameDataCache.statIds[1]);
        Changed();
        if (onSuccess != null)
            onSuccess();
    }

    public void RefreshBalance()
    {
        RefreshBalance(null);
    }

    void Changed()
    {
        GameDataCache.statIds = new uint[] { _balance.softCurrency, _balance.hardCurrency };
        _onWalletChanged(_balance.softCurrency, _balance.hardCurrency);
    }
}
