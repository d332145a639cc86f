/*
 * The space a bounds tree is built in: its bounds scale the cost of merging two nodes.
 */
using UnityEngine;

internal interface ISpatialSpace
{
    Bounds Bounds { get; }
}
