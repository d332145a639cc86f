/*
 * Fills four NGUI labels with the net soft-currency cost and cube count and the hard-currency cost
 * and count of the pending purchase, each time the object is enabled. The values come from the
 * injected CubeSaleInventory, which must be set before OnEnable runs.
 */
using UnityEngine;
using Svelto.Context;
using Svelto.IoC;

public sealed class ConfirmPurchaseDisplay : MonoBehaviour 
{
	public UILabel numSCCubes;
	public UILabel totalSC;
	public UILabel numHCCubes;
	public UILabel totalHC;

    private CubeSaleInventory _wallet;


    [Inject]
    internal CubeSaleInventory Wallet { private get { return _wallet; } set { _wallet = value; } }

	void Start () 
	{
	}
	
	void OnEnable()
	{
		UpdateDisplay();
	}

	void UpdateDisplay()
	{
		// Shows the buy cost minus the sell value, with a leading minus when selling is worth
		// more; for example, buy 100 and sell 150 give "-50". The cube count below follows the
		// same rule.
		if(Wallet.GetBuyCost().softCurrency >= Wallet.GetSellValue())
		{
			totalSC.text = (Wallet.GetBuyCost().softCurrency - Wallet.GetSellValue()).ToString();
		}
		else
		{
			totalSC.text = "-" + (Wallet.GetSellValue() - Wallet.GetBuyCost().softCurrency).ToString();
		}
		
		if(Wallet.GetTotalCount(CurrencyType.SC) >= Wallet.GetTotalCount(CurrencyType.SellSC))
		{
			numSCCubes.text = (Wallet.GetTotalCount(CurrencyType.SC) - Wallet.GetTotalCount(CurrencyType.SellSC)).ToString() + "x";
		}
		else
		{
			numSCCubes.text = "-" + (Wallet.GetTotalCount(CurrencyType.SellSC) - Wallet.GetTotalCount(CurrencyType.SC)).ToString() + "x";
		}
		
		totalHC.text = Wallet.GetBuyCost().hardCurrency.ToString();
		numHCCubes.text = Wallet.GetTotalCount(CurrencyType.HC).ToString() + "x";

        // The label colours also come from the inventory.
        totalSC.color = Wallet.ColorPrimary;
        numSCCubes.color = Wallet.ColorSecondary;
    }
}
