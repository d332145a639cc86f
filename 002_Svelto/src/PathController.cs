/*
 * A path AI robots follow in the battle scene: its nodes in order, and whether it is meant for
 * large robots.
 */
using UnityEngine;

internal sealed class PathController : MonoBehaviour
{
    public bool IsLargePath;
    public PathNode[] nodes;
}
