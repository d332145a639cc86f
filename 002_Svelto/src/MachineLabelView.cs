/*
 * The name labels over the other players' robots: when another player's robot is spawned, a label
 * on its body (so it follows it) shows the name that the battle's label updater writes there.
 */
using Svelto.IoC;
using UnityEngine;

internal sealed class MachineLabelView : MonoBehaviour
{
    [Inject]
    internal LabelUpdaterBase LabelUpdater { private get; set; }

    [Inject]
    internal EventBroadcaster PlayerEvents { private get; set; }

    [Inject]
    internal ChunkRepository Players { private get; set; }

    void Start()
    {
        PlayerEvents.AddCubeListener(OnMachineSpawned);
    }

    void OnDestroy()
    {
        PlayerEvents.RemoveCubeListener(OnMachineSpawned);
    }

    void OnMachineSpawned(int machineId, string playerName, MachineContext context)
    {
        if (Players.IsLocalPlayer(machineId))
            return;
        GameObject label = new GameObject("NameLabel");
        label.transform.parent = context.Slots[0].rigidbody.transform;
        label.transform.localPosition = Vector3.zero;
        StartCoroutine(LabelUpdater.UpdateLabel(context.Root, label.AddComponent<UILabel>()));
    }
}
