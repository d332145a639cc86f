/*
 * The player's balance: RP (soft currency) and GC (hard currency). Every change is told to the
 * listeners as (RP, GC). The balance loads from the server once the wallet is injected; a refresh
 * tells the listeners the balance the wallet holds.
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
        _onWalletChanged(_balance.softCurrency, _balance.hardCurrency);
    }
}
