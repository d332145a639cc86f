/*
 * The premium purchase dialogs of the scene: it registers itself with the PremiumPresenter on
 * Start and holds which dialog is open: the confirmation of a tier (name and price) or the
 * not-enough-money one.
 */
using Svelto.IoC;
using UnityEngine;

internal sealed class BuyPremiumView : MonoBehaviour
{
    internal string confirmationTier;
    internal uint confirmationPrice;
    internal bool confirmationShown;
    internal bool notEnoughMoneyShown;

    [Inject]
    internal PremiumPresenter Presenter { private get; set; }

    void Start()
    {
        Presenter.PremiumView = this;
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
