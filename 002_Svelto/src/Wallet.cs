/*
 * The player's balance: RP (soft currency) and GC (hard currency). Every change is told to the
 * listeners as (RP, GC). No request in this source loads the balance, so a refresh tells the
 * listeners the balance the wallet holds.
 */
using System;
using Mothership;

internal sealed class Wallet : IWallet
{
    Balance _balance;
    Action<uint, uint> _onWalletChanged = delegate { };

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
