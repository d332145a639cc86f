/*
 * The sell-robot confirmation dialog of the garage: it registers itself with the
 * SellRobotController on Start, then hides until the sell button opens it, and clears itself on
 * destroy. It shows what the sale earns; a click on it confirms the sale of the selected garage
 * slot's robot.
 */
using System;
using Svelto.IoC;
using UnityEngine;

internal sealed class SellRobotDialog : MonoBehaviour
{
    public Action sellSelectedGarageSlotRobot = delegate { };

    internal uint saleEarning;

    [Inject]
    internal SellRobotController Seller { private get; set; }

    void Start()
    {
        Seller.SetSellDialog(this);
        gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        Seller.ClearSellDialog(this);
    }

    void OnClick()
    {
        sellSelectedGarageSlotRobot();
    }

    public void SetSaleEarning(uint earning)
    {
        saleEarning = earning;
    }
}
