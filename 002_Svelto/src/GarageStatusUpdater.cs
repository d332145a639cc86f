/*
 * Calls RepairStatus.cwe whenever a garage cancel event, a garage upgrade event or an inventory
 * callback fires. The three subscriptions are made in OnDependenciesInjected and removed one for
 * one in OnFrameworkDestroyed, so any new subscription needs a matching removal there.
 */
using Svelto.Context;
using Svelto.IoC;

internal sealed class GarageStatusUpdater : ControllerBase, IWaitForFrameworkDestruction
{
	GarageController _hullEvents;
	SaveCoordinator _inventoryEvents;
	ConfigStore _repairStatus;

	[Inject] internal GarageController HullEvents { private get { return _hullEvents; } set { _hullEvents = value; } }
	[Inject] internal SaveCoordinator InventoryEvents { private get { return _inventoryEvents; } set { _inventoryEvents = value; } }
	[Inject] internal ConfigStore RepairStatus { private get { return _repairStatus; } set { _repairStatus = value; } }

	public void OnDependenciesInjected()
	{
		HullEvents.AddCancelListener(_OnStateChanged);
		HullEvents.AddUpgradeListener(_OnStateChanged);
		InventoryEvents.AddCallback(_OnStateChanged);
	}

	public void OnFrameworkDestroyed()
	{
		HullEvents.RemoveCancelListener(_OnStateChanged);
		HullEvents.RemoveUpgradeListener(_OnStateChanged);
		InventoryEvents.RemoveCallback(_OnStateChanged);
	}

	void _OnStateChanged()
	{
		RepairStatus.cwe();
	}
}
