/*
 * Contract for a node of a robot's bounds tree: a cube's collider zone as a leaf, or a link group
 * over two nodes. A node has bounds, the summed volume of the zones under it, a merge cost
 * (distance), parent and left/right children, the merge candidates that touch it, and can
 * recalculate itself or detach a child.
 */
using System.Collections.Generic;
using UnityEngine;

internal interface BoundsNode {
    float GetVolume();
    double GetDistance();
    Bounds GetBounds();
    BoundsNode GetParent();
    void SetParent(BoundsNode parent);
    bool IsEmpty();
    bool IsSpecial();
    List<CaptureCandidate> GetCandidates();
    BoundsNode GetLeft();
    BoundsNode GetRight();
    void ClearCandidates();
    void Recalculate();
    BoundsNode Detach(BoundsNode child);
}
