/*
 * The robot shop panel of the scene: it registers itself with the RobotShopPresenter on Start and
 * starts hidden. It holds the items on sale, the item shown, and which dialog is open: the
 * purchase confirmation (with its price) or the not-enough-money one.
 */
using System.Collections.Generic;
using Svelto.IoC;
using UnityEngine;

internal sealed class RobotShopView : MonoBehaviour
{
    internal List<ItemInfo> items = new List<ItemInfo>();
    internal ItemInfo shownItem;
    internal bool confirmationShown;
    internal uint confirmationPrice;
    internal bool notEnoughMoneyShown;

    [Inject]
    internal RobotShopPresenter Presenter { private get; set; }

    public bool IsActive
    {
        get { return gameObject.activeSelf; }
    }

    void Start()
    {
        Presenter.SetShopView(this);
        Hide();
    }

    public void SetItems(List<ItemInfo> itemsOnSale) { items = itemsOnSale; }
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
