/*
 * Two plain data holders: a machine model with a count, and a UI sprite tied to a transform with a
 * position offset.
 */
using Mothership;
using PlayerIOClient;
using Services.Web;
using Svelto.ServiceLayer;
using UnityEngine;

internal sealed class MachineSlot
{
    public uint Count;

    public MachineModel Model;
}

internal sealed class SpriteAnchor
{
    public Transform Anchor;

    public UISprite Sprite;

    public Vector3 Offset;

    public SpriteAnchor(Transform anchor, UISprite sprite, Vector3 offset)
    {
        Anchor = anchor;
        Sprite = sprite;
        Offset = offset;
    }
}
