/*
 * Contract for a weighted node with bounds, distance and capture candidates that can be cloned,
 * copied, offset, normalized, rebuilt and merged.
 */
using System.Collections.Generic;
using UnityEngine;

internal interface BoundsNode {
    float GetWeight();
    double GetDistance();
    Bounds GetBounds();
    BoundsNode Clone();
    void CopyFrom(BoundsNode other);
    bool IsEmpty();
    bool IsValid();
    List<CaptureCandidate> GetItems();
    BoundsNode Offset();
    BoundsNode Normalize();
    void ResetBounds();
    void Rebuild();
    BoundsNode Merge(BoundsNode other);
}
