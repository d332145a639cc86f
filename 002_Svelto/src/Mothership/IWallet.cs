/*
 * Wallet contract. Change listeners receive two uint values, balances are added or set, the RP
 * balance can be set on its own, and RefreshBalance takes an optional success callback.
 */
using System;

namespace Mothership {

    public interface IWallet
    {
        // Event Registration
        void AddWalletChangedListener(Action<uint, uint> refreshFunction);
        void RemoveWalletChangedListener(Action<uint, uint> refreshFunction);

        //Balance Modifier functions
        void AddBalance(Balance balance);
        void SetBalance(Balance balance);
        void SetRPBalance(uint balanceRP);

        void RefreshBalance(Action onSuccess);
        void RefreshBalance();
    }
}
