/*
 * Sends the local player's data through its network view, once that view has its id.
 */
using UnityEngine;

internal sealed class DataSenderClientUnity : MonoBehaviour
{
    public NetworkView myNetView;
    public bool networkViewInitialised;
}
