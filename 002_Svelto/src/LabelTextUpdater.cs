/*
 * Coroutine that polls once per frame until the store knows the target machine. It then sets the
 * label to the display name of the player linked to that machine's id.
 */
using System.Collections;
using Svelto.IoC;
using UnityEngine;

internal sealed class LabelTextUpdater : LabelUpdaterBase
{
    private ChunkRepository store;

    [Inject]
    internal ChunkRepository Store
    {
        private get
        {
            return store;
        }

        set
        {
            store = value;
        }
    }

    public IEnumerator UpdateLabel(GameObject target, UILabel label)
    {
        // If the target is never registered, this loop never ends.
        while (!Store.HasMachine(target))
        {
            yield return null;
        }

        int itemId = Store.GetMachineId(target);
        string rawName = Store.GetPlayerName(itemId);
        string displayName = MachineCatalog.GetDisplayName(rawName);
        label.text = displayName;
    }
}
