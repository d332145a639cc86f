/*
 * A depot widget's cart button (buy with RP or GC, or sell): on a click it sends an
 * AddCartButtonData for the widget's cube to every listener under the depot panel (CubeDepot2),
 * where DepotCartListener puts it in the cart.
 */
using UnityEngine;
using Svelto.Communication.SignalChain;

public sealed class AddCartButton : MonoBehaviour
{
	public CurrencyType currencyType;
	public int numberToAdd = 1;

	void OnClick()
	{
		Transform widget = transform;
		while (widget.GetComponent<DepotCubeButton>() == null)
			widget = widget.parent;

		CubeTypeID cubeType = widget.GetComponent<DepotCubeButton>().type;
		new BubbleSignal<CubeDepot2>(transform).DeepDispatch(new AddCartButtonData(cubeType, numberToAdd, currencyType));
	}
}
