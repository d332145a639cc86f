/*
 * Pairs a rigidbody with an integer count for each Cube.
 */
using System.Collections.Generic;
using UnityEngine;

internal sealed class PlayerBodyData
{
    public Rigidbody Body;
    public Dictionary<Cube, int> Counts = new Dictionary<Cube, int>();
}
