/*
 * The online battle's robot name labels: once the robot a label follows is registered, the label
 * shows its player's robot name.
 */
using System.Collections;
using Svelto.IoC;
using UnityEngine;

internal sealed class BattleLabelUpdater : LabelUpdaterBase
{
    [Inject]
    internal ChunkRepository Store { private get; set; }

    public IEnumerator UpdateLabel(GameObject target, UILabel label)
    {
        while (!Store.HasMachine(target))
        {
            yield return null;
        }
        label.text = MachineCatalog.GetDisplayName(Store.GetPlayerName(Store.GetMachineId(target)));
    }
}
