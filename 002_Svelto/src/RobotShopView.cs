/*
 * The robot shop panel of the scene: it registers itself with the RobotShopPresenter on Start and
 * starts hidden. It holds the items on sale, the item shown, and which dialog is open: the
 * purchase confirmation (with its price) or the not-enough-money one. Each item on sale gets a
 * button, named as its title, that selects it (closing the dialogs); BeginBuyRobot checks the
 * selected robot's price on the wallet's next change, which it asks for; ConfirmBuyRobot buys it
 * while the confirmation is open, Cancel closes the confirmation, Close the not-enough-money one.
 */
using System;
using System.Collections.Generic;
using Mothership;
using Svelto.Communication.SignalChain;
using Svelto.IoC;
using UnityEngine;

internal sealed class RobotShopView : MonoBehaviour, IChainRoot, IChainListener
{
    internal List<ItemInfo> items = new List<ItemInfo>();
    internal ItemInfo shownItem;
    internal bool confirmationShown;
    internal uint confirmationPrice;
    internal bool notEnoughMoneyShown;

    [Inject]
    internal RobotShopPresenter Presenter { private get; set; }

    [Inject]
    internal IWallet Wallet { private get; set; }

    public bool IsActive
    {
        get { return gameObject.activeSelf; }
    }

    void Start()
    {
        Presenter.SetShopView(this);
        Hide();
    }

    public void SetItems(List<ItemInfo> itemsOnSale)
    {
        items = itemsOnSale;
        for (int i = 0; i < items.Count; i++)
            DispatchUIMessageOnClick.AddTo(transform, items[i].GetTitle(), i.ToString());
    }

    public void Listen<T>(T message)
    {
        if (message is string)
        {
            confirmationShown = notEnoughMoneyShown = false;
            Presenter.SelectRobot(uint.Parse((string)(object)message));
        }
        if (!(message is ButtonType))
            return;
        ButtonType button = (ButtonType)Convert.ToInt32(message);
        if (button == ButtonType.BeginBuyRobot)
        {
            Presenter.WatchWalletChanges();
            Wallet.RefreshBalance();
        }
        else if (button == ButtonType.ConfirmBuyRobot && confirmationShown)
            Presenter.PurchaseRobot();
        else if (button == ButtonType.Cancel)
            Presenter.CloseBuyConfirmation();
        else if (button == ButtonType.Close)
            Presenter.CloseNotEnoughMoney();
    }
    public void ShowItem(ItemInfo item) { shownItem = item; }

    public void ShowConfirmationDialog(uint price)
    {
        confirmationShown = true;
        confirmationPrice = price;
    }

    public void CloseConfirmationDialog() { confirmationShown = false; }
    public void ShowNotEnoughMoneyDialog() { notEnoughMoneyShown = true; }
    public void CloseNotEnoughMoneyDialog() { notEnoughMoneyShown = false; }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
