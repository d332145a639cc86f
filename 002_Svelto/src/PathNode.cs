/*
 * A node of an AI path: where it is, the path it belongs to, the node after it, how close a
 * robot must come to reach it and how wide the path is there.
 */
using UnityEngine;

internal sealed class PathNode : MonoBehaviour
{
    public PathController pathController;
    public PathNode NextNode;
    public float DestinationRadius;
    public float PathRadius;

    public Vector3 position
    {
        get { return transform.position; }
    }
}
