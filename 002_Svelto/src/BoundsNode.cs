/*
 * A node of the bounds tree that covers a robot's cubes with boxes: a cube's collider zone (a
 * leaf) or a group joining two nodes. It has weight, a cost of covering it with one box, bounds,
 * volume, a parent, left and right nodes and the merge candidates it takes part in.
 */
using System.Collections.Generic;
using UnityEngine;

internal interface BoundsNode {
    float Weight();
    double Cost();
    Bounds GetBounds();
    bool IsSpecial();
    float GetVolume();
    bool IsLocked();
    BoundsNode Parent();
    void SetParent(BoundsNode parent);
    BoundsNode LeftNode();
    BoundsNode RightNode();
    List<CaptureCandidate> Children();
    void ClearChildren();
    BoundsNode Detach(BoundsNode node);
    void Recalculate();
}
