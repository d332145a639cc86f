/*
 * One rigid part of a built machine: the object its cube models hang under (skin) and the body
 * that moves them, which the builder adds after construction.
 */
using Svelto.DataStructures;
using UnityEngine;

internal sealed class ChunkPart
{
    public Rigidbody rigidbody;

    public ChunkPart(FasterList<Transform> cubes, GameObject skin)
    {
        this.skin = skin.transform;
    }

    public Transform skin { get; private set; }
}
