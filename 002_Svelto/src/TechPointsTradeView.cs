/*
 * Drives the tech-point trade screens from the injected TechTreeController. Each tier view
 * registers for tier-point callbacks and ignores those for other tiers. It turns a signal-chain
 * button message into its exchange event carrying its tier number. The trade view toggles the
 * start button, shows pending, uber and purchase-count values, and raises cancel, save and close
 * events. Both register in OnDependenciesInjected and remove the same callbacks in OnDestroy.
 */
using System;
using Svelto.Communication.SignalChain;
using UnityEngine;

public struct TeamProgressStats
{
	public float currentProgress;
	public float maxProgress;
	public TeamProgressStats(float _currentProgress, float _maxProgress) 
	{
		currentProgress = _currentProgress;
		maxProgress = _maxProgress;
	}
}

public class TechPointsTradeTierView : MonoBehaviour, ControllerBase, IChainListener
{
	public UILabel techPointsLabel;
	public int tierValue;
	public Color modifiedFieldColor = Color.red;

	/// <summary>
	/// Captured from the label at setup, so that a points-set notification can restore the label's
	/// colour after a highlight.
	/// </summary>
	Color _originalTextColor = Color.white;

	/// <summary>
	/// Starts with an empty handler, so raising the event never fails when nobody has subscribed.
	/// </summary>
	event Action<uint> _exchangeTechPointsItemPressed = (a) => {};

	TechTreeController _techTreeController;

	public event Action<uint> exchangeTechPointsItemPressed
	{
		add { _exchangeTechPointsItemPressed += value; }
		remove { _exchangeTechPointsItemPressed -= value; }
	}

	[Svelto.IoC.Inject]
	internal TechTreeController TradeService { private get { return _techTreeController; } set { _techTreeController = value; } }

	public void OnDependenciesInjected() 
	{
		SetupTechPointsTrade ();
	}
	
	void OnDestroy() 
	{
		TradeService.RemoveTierPointsChangedListener(OnTechPointsModified);
		TradeService.RemoveTierPointsSetListener(OnTechPointsComputed);
		TradeService.UnsubscribeTier(this);
	}

	void SetupTechPointsTrade() {
		// Read before any listener is added, so it holds the label's look before any callback can
		// recolour it.
		_originalTextColor = techPointsLabel.color;
		TradeService.AddTierPointsChangedListener (OnTechPointsModified);
		TradeService.AddTierPointsSetListener (OnTechPointsComputed);
		TradeService.SubscribeTier(this);

	}
	void UpdateLabelValue(uint techPoints) {
		techPointsLabel.text = techPoints.ToString ();
	}
	public uint GetTier() {
		return (uint)tierValue;
	}


	void PressedExchangeTechPoints() {
		_exchangeTechPointsItemPressed (GetTier ());
	}
	/// <summary>
	/// A points-set notification for this tier shows the value in the original colour. Other tiers
	/// return at once, because every tier view receives every tier's callbacks.
	/// </summary>
	void OnTechPointsComputed(uint tier, uint value) {
		if (tier != GetTier ()) 
			return;
		UpdateLabelValue (value);
		techPointsLabel.color = _originalTextColor;
	}
	/// <summary>
	/// A points-changed notification for this tier shows the value in modifiedFieldColor, marking
	/// it as altered but not yet settled.
	/// </summary>
	void OnTechPointsModified(uint tier, uint value) {
		if (tier != GetTier ())
			return;
		UpdateLabelValue (value);
		techPointsLabel.color = modifiedFieldColor;
	}

	public void Listen<T>(T message)
	{
		if (message is ButtonType) {
			// T cannot be cast straight to the enum, so the value goes through Convert.ToInt32.
			// Other button types and non-ButtonType messages are ignored.
			switch ((ButtonType)Convert.ToInt32(message))
			{
				case ButtonType.TechPointExchange:
					PressedExchangeTechPoints();
					break;
			}
		}
	}
}

public class TechPointsTradeView : MonoBehaviour, ControllerBase, IChainListener
{
	public UILabel uberTechPointsItem;
	public UILabel transactionGcItem;
	public UILabel transactionExchangedTPsItem;
	public UIButton startTransactionButton;

	/// <summary>
	/// Each event starts with an empty handler, so the Pressed methods and OnDisable can raise it
	/// without a null check.
	/// </summary>
	event Action _cancelTransaction = () => {};
	event Action _saveTransaction = () => {};
	event Action _close = () => {};

	TechTreeController _techTreeController;

	public event Action cancelTransaction
	{
		add { _cancelTransaction += value; }
		remove { _cancelTransaction -= value; }
	}
	public event Action saveTransaction
	{
		add { _saveTransaction += value; }
		remove { _saveTransaction -= value; }
	}
	public event Action close
	{
		add { _close += value; }
		remove { _close -= value; }
	}

	[Svelto.IoC.Inject]
	internal TechTreeController TradeService { private get { return _techTreeController; } set { _techTreeController = value; } }

	public void Listen<T>(T message)
	{
		if (message is ButtonType) {
			switch ((ButtonType)Convert.ToInt32(message))
			{
				case ButtonType.Cancel:
					PressedCancelTransaction();
					break;

				case ButtonType.Confirm:
					PressedSaveTransaction();
					break;
				}
			}
		}

	public void OnDependenciesInjected() 
	{
		SetupTechPointsTrade ();
	}
	
	/// <summary>
	/// Removes exactly the pairs added in SetupTechPointsTrade. A callback left registered would
	/// keep this destroyed view referenced from the controller.
	/// </summary>
	void OnDestroy() 
	{
		TradeService.RemoveTierPointsSetListener(OnTechPointsModified);
		TradeService.RemoveTierPointsChangedListener(OnTechPointsComputed);
		TradeService.RemovePendingPointsListener(OnGcModified);
		TradeService.RemoveUberPointsListener(OnGcComputed);
		TradeService.RemovePurchaseCountListener(OnExchangedTechPoints);
		TradeService.UnsubscribeTrade(this);
	}
	/// <summary>
	/// Raised whenever the panel is deactivated, so close listeners hear of it however it was
	/// hidden.
	/// </summary>
	void OnDisable() {
		_close ();
	}
	void SetupTechPointsTrade() {
		// Tier points set disables the start button, and tier points changed enables it. Pending
		// points fill the uber label, uber points fill the transaction label, and the purchase
		// count fills the exchanged label.
		TradeService.AddTierPointsSetListener (OnTechPointsModified);
		TradeService.AddTierPointsChangedListener (OnTechPointsComputed);
		TradeService.AddPendingPointsListener (OnGcModified);
		TradeService.AddUberPointsListener (OnGcComputed);
		TradeService.AddPurchaseCountListener (OnExchangedTechPoints);
		TradeService.SubscribeTrade(this);
	}

	#region subscription callbacks
	void OnTechPointsComputed (uint outTechPoints, uint revenueTechPoints)
	{
		startTransactionButton.isEnabled = true;
	}

	void OnTechPointsModified (uint outTechPoints, uint revenueTechPoints)
	{
		startTransactionButton.isEnabled = false;
	}
	void OnExchangedTechPoints (uint obj)
	{
		transactionExchangedTPsItem.text = obj.ToString ();
	}
	void OnGcComputed (uint obj)
	{
		transactionGcItem.text = obj.ToString ();
	}
	void OnGcModified (uint obj)
	{
		uberTechPointsItem.text = obj.ToString ();
	}
	#endregion

	#region button callbacks
	void PressedSaveTransaction()
	{
		_saveTransaction();
	}

	void PressedCancelTransaction()
	{
		_cancelTransaction ();
	}
	#endregion
}
