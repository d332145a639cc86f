/*
 * Asks for the player's input object to be made for a network view: the view id, sent beside the
 * packet, is all it carries.
 */
using UnityEngine;

internal sealed class InstantiatePlayerInputCommand : NetworkViewPacket
{
    public InstantiatePlayerInputCommand(NetworkViewID viewId)
    {
        ViewId = viewId;
    }
}
