/*
 * The depot's buy/sell cart: one line per cube in the cart (bought with RP, with GC, or sold) and
 * the cart's totals, redrawn on UpdateCartLayout. The cart's Purchase button checks the cart out
 * (CubeSaleInventory.SubmitSale), after which the emptied cart and the depot are redrawn.
 */
using UnityEngine;
using Svelto.Communication.SignalChain;
using Svelto.Context;
using Svelto.IoC;

public sealed class DepotCartLayout : MonoBehaviour, IChainListener
{
	public UILabel cartLine;	//template of one cart line, only used as a prefab
	public UILabel totalSC;
	public UILabel totalHC;
	public UILabel totalSell;

	[Inject] internal CubeSaleInventory Cart { private get; set; }
	[Inject] internal ICubeCatalog CubeCatalog { private get; set; }
	[Inject] internal GameObjectFactory LineFactory { private get; set; }

	void Start()
	{
		cartLine.gameObject.SetActive(false);
	}

	public void Listen<T>(T message)
	{
		if (message is ButtonType && (ButtonType)System.Convert.ToInt32(message) == ButtonType.Purchase)
			Cart.SubmitSale(OnSaleCompleted);
	}

	//the emptied cart is redrawn, and the depot too, for the owned counts the sale changed
	void OnSaleCompleted()
	{
		UpdateCartLayout();
		new BubbleSignal<CubeDepot2>(transform).DeepDispatch(typeof(CubeDepotMessage.UpdateMe));
	}

	public void UpdateCartLayout()
	{
		foreach (Transform child in cartLine.transform.parent)
		{
			if (child != cartLine.transform)
				Destroy(child.gameObject);
		}

		int row = 0;
		foreach (CubeTypeID cube in Cart.GetBuyCubeTypes())
		{
			SyncCounters counts = Cart.GetBuyData(cube);
			AddLine(row++, CubeCatalog.CubeTypeDataOf(cube).name + " x" + counts.firstCounter + " RP x" + counts.secondCounter + " GC");
		}
		foreach (CubeTypeID cube in Cart.GetSellCubeTypes())
			AddLine(row++, CubeCatalog.CubeTypeDataOf(cube).name + " -" + Cart.GetSellData(cube).firstCounter);

		totalSC.text = Cart.GetBuyCost().softCurrency.ToString();
		totalHC.text = Cart.GetBuyCost().hardCurrency.ToString();
		totalSell.text = Cart.GetSellValue().ToString();
	}

	void AddLine(int row, string text)
	{
		GameObject line = LineFactory.Build(cartLine.gameObject);
		line.transform.parent = cartLine.transform.parent;
		line.transform.localPosition = cartLine.transform.localPosition + new Vector3(0, -row * cartLine.height, 0);
		line.GetComponent<UILabel>().text = text;
		line.SetActive(true);
	}
}
