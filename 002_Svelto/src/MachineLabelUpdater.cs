/*
 * Coroutine that yields one frame at a time until the repository holds the machine and
 * NameResolver is ready. It then writes the machine's catalog display name into the label,
 * first passing it through ResolveName when the machine is not the local player's.
 */
using System.Collections;
using UnityEngine;

using Svelto.IoC;

sealed class MachineLabelUpdater : LabelUpdaterBase
{
	public IEnumerator UpdateLabel(GameObject machineToRefresh, UILabel label)
	{
		while (Localizer.HasMachine(machineToRefresh) == false)
			yield return null;

		while (NameResolver.IsReady() == false)
			yield return null;

		var machineUniqueID = Localizer.GetMachineId(machineToRefresh);
		var machineName     = Localizer.GetPlayerName(machineUniqueID);
		var displayName     = MachineCatalog.GetDisplayName(machineName);

		if (Localizer.IsLocalPlayer(machineUniqueID) == false)
			displayName = NameResolver.ResolveName(displayName);

		label.text = displayName;
	}

	[Inject]
	internal ChunkRepository Localizer    { private get; set; }
	[Inject]
	internal INameResolver   NameResolver { private get; set; }
}
