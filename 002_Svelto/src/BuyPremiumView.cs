/*
 * The premium purchase dialogs of the scene: it registers itself with the PremiumPresenter on
 * Start and holds which dialog is open: the confirmation of a tier (name and price) or the
 * not-enough-money one. Each offer, once loaded, gets a button named as it is that chooses it
 * (closing the dialogs) and checks its price on the wallet's next change, which it asks for;
 * Confirm buys it while the confirmation is open, and closes it.
 */
using System;
using Mothership;
using Svelto.Communication.SignalChain;
using Svelto.IoC;
using UnityEngine;

internal sealed class BuyPremiumView : MonoBehaviour, IChainRoot, IChainListener
{
    internal string confirmationTier;
    internal uint confirmationPrice;
    internal bool confirmationShown;
    internal bool notEnoughMoneyShown;

    [Inject]
    internal PremiumPresenter Presenter { private get; set; }

    [Inject]
    internal IWallet Wallet { private get; set; }

    void Start()
    {
        Presenter.PremiumView = this;
        Presenter.AddTiersListener(delegate (LeaderboardEntry[] tiers)
        {
            for (int i = 0; i < tiers.Length; i++)
                DispatchUIMessageOnClick.AddTo(transform, tiers[i].playerName, i.ToString());
        });
    }

    public void Listen<T>(T message)
    {
        if (message is string)
        {
            confirmationShown = notEnoughMoneyShown = false;
            Presenter.SelectTier(uint.Parse((string)(object)message));
            Wallet.RefreshBalance();
        }
        else if (message is ButtonType && (ButtonType)Convert.ToInt32(message) == ButtonType.Confirm && confirmationShown)
        {
            confirmationShown = false;
            Presenter.RequestPurchase();
        }
    }

    public void ShowConfirmationDialog(string tierName, uint price)
    {
        confirmationTier = tierName;
        confirmationPrice = price;
        confirmationShown = true;
    }

    public void ShowNotEnoughMoneyDialog()
    {
        notEnoughMoneyShown = true;
    }
}
