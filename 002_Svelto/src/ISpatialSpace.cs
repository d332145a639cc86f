/*
 * The space a bounds tree is built in: its bounds scale the merge costs of the tree's nodes.
 */
using UnityEngine;

internal interface ISpatialSpace
{
    Bounds Bounds { get; }
}
