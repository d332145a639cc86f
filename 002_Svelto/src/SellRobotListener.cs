/*
 * The sell-robot button of the garage: it registers itself with the SellRobotController on Start
 * and clears itself on destroy. A click on it while it is enabled starts a sale.
 */
using System;
using Svelto.IoC;
using UnityEngine;

internal sealed class SellRobotListener : MonoBehaviour
{
    public Action startSellRobot = delegate { };

    internal bool buttonEnabled;

    [Inject]
    internal SellRobotController Seller { private get; set; }

    void Start()
    {
        Seller.SetRobotListener(this);
    }

    void OnDestroy()
    {
        Seller.ClearRobotListener(this);
    }

    void OnClick()
    {
        if (buttonEnabled)
            startSellRobot();
    }

    public void EnableSellRobotButton()
    {
        buttonEnabled = true;
    }

    public void DisableSellRobotButton()
    {
        buttonEnabled = false;
    }
}
