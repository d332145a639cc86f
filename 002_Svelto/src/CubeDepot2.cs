/*
 * Shows or hides the parts depot panel by activating its GameObject and tracks the state in
 * _isActive. Start registers this instance with DepotRegistry and hides it, so the panel begins
 * hidden.
 */
using Mothership;
using Svelto.IoC;
using UnityEngine;

public sealed class CubeDepot2 : MonoBehaviour
{
	[Inject]
	internal StoreScreen DepotRegistry
	{
		private get
		{
			return this._depotRegistry;
		}
		set
		{
			this._depotRegistry = value;
		}
	}

	[Inject]
	internal ICubeDepotData DepotData
	{
		private get
		{
			return this._depotData;
		}
		set
		{
			this._depotData = value;
		}
	}

	[Inject]
	internal IWallet Wallet
	{
		private get
		{
			return this._wallet;
		}
		set
		{
			this._wallet = value;
		}
	}

	private void Start()
	{
		this.DepotRegistry.DepotView = this;
		this.Hide();
	}

	public void Show()
	{
		this._isActive = true;
		base.gameObject.SetActive(true);
		// Looked up after activation, since GetComponentInChildren skips inactive objects by
		// default.
		CubeDepotLayout componentInChildren = base.gameObject.GetComponentInChildren<CubeDepotLayout>();
		if (componentInChildren != null)
		{
			componentInChildren.ShowCubeDepot();
		}
		// Called on every Show, including repeated calls while already visible.
		Analytics.TrackRewardClaimed();
	}

	public void Hide()
	{
		this._isActive = false;
		base.gameObject.SetActive(false);
	}

	public bool IsActive()
	{
		return this._isActive;
	}

	private Transform _root;

	private bool _isActive;

	private StoreScreen _depotRegistry;

	private ICubeDepotData _depotData;

	private IWallet _wallet;
}
