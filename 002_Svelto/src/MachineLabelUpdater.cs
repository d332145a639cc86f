/*
 * Coroutine that yields one frame at a time until Localizer.jfy accepts the machine and
 * NameResolver.gqf is true. It then writes the machine's catalog display name into the label,
 * first passing it through gqm when jfs is false for its id.
 */
using System.Collections;
using UnityEngine;

using Svelto.IoC;

sealed class MachineLabelUpdater : LabelUpdaterBase
{
	public IEnumerator RefreshMachineLabel(GameObject machineToRefresh, UILabel label)
	{
		while (Localizer.jfy(machineToRefresh) == false)
			yield return null;

		while (NameResolver.gqf() == false)
			yield return null;

		var machineUniqueID = Localizer.GetMachineId(machineToRefresh);
		var machineName     = Localizer.GetPlayerName(machineUniqueID);
		var displayName     = MachineCatalog.GetDisplayName(machineName);

		if (Localizer.IsLocalPlayer(machineUniqueID) == false)
			displayName = NameResolver.gqm(displayName);

		label.text = displayName;
	}

	[Inject]
	internal ChunkRepository Localizer    { private get; set; }
	[Inject]
	internal INameResolver   NameResolver { private get; set; }
}
