/*
 * Internal node of a binary bounding-volume tree, formed by merging the two zones that a
 * CaptureCandidate joins. Build makes those zones its left and right children, takes over the
 * candidates that linked either zone to other zones, and reports the changes through onRemoved and
 * onAdded callbacks. The node's weight is the summed volume of its children, and its cost comes
 * from CaptureCandidate.ComputeScore. Detach removes children and prunes ancestors that become
 * empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

internal sealed class SpatialLinkGroup : BoundsNode
{
    private Bounds _bounds;
    private ISpatialSpace _space;
    /// <summary>
    /// Computed in Build as size.x * size.y * size.z; for example, a 2 by 3 by 4 box gives 24.
    /// </summary>
    private double _volume;
    private float _weight;
    private double _cost;
    private BoundsNode _parent;
    private List<CaptureCandidate> _children;
    private BoundsNode _left;
    private BoundsNode _right;

    public SpatialLinkGroup()
    {
    }

    public SpatialLinkGroup(CaptureCandidate candidate, Action<CaptureCandidate> onAdded, Action<CaptureCandidate> onRemoved)
    {
        Build(candidate, onAdded, onRemoved);
    }

    /// <summary>
    /// The summed volume of the zones under this group; _volume is that of its own bounds.
    /// </summary>
    public float GetVolume()
    {
        return _weight;
    }

    private void SetWeight(float weight)
    {
        _weight = weight;
    }

    public double GetDistance()
    {
        return _cost;
    }

    private void SetCost(double cost)
    {
        _cost = cost;
    }

    public Bounds GetBounds()
    {
        return _bounds;
    }

    public bool IsEmpty()
    {
        return false;
    }

    public bool IsSpecial()
    {
        return false;
    }

    public BoundsNode GetParent()
    {
        return _parent;
    }

    public void SetParent(BoundsNode parent)
    {
        _parent = parent;
    }

    public List<CaptureCandidate> GetCandidates()
    {
        return _children;
    }

    private void SetChildren(List<CaptureCandidate> children)
    {
        _children = children;
    }

    public BoundsNode GetLeft()
    {
        return _left;
    }

    private void SetLeft(BoundsNode node)
    {
        _left = node;
    }

    public BoundsNode GetRight()
    {
        return _right;
    }

    private void SetRight(BoundsNode node)
    {
        _right = node;
    }

    /// <summary>
    /// Recomputes the weight from whichever children remain and the cost from ComputeScore scaled
    /// by 4. It throws when both children are gone.
    /// </summary>
    public void Recalculate()
    {
        if (GetLeft() == null && GetRight() == null)
        {
            throw new Exception(StringDecoder.GetString(-62493060));
        }

        SetWeight(0f);

        if (GetLeft() != null)
        {
            SetWeight(GetVolume() + GetLeft().GetVolume());
        }

        if (GetRight() != null)
        {
            SetWeight(GetVolume() + GetRight().GetVolume());
        }

        SetCost(CaptureCandidate.ComputeScore(_space, GetVolume(), _volume, GetLeft(), GetRight()) * 4d);
    }

    /// <summary>
    /// Moves every candidate of node, except the one being merged, onto this group. Each is first
    /// reported through onRemoved, then re-pointed so that this group is its first zone and its
    /// other end stays as its second zone.
    /// </summary>
    private void AdoptChildren(CaptureCandidate exclude, Action<CaptureCandidate> onRemoved, BoundsNode node)
    {
        List<CaptureCandidate> children = node.GetCandidates();

        for (int i = 0; i < children.Count; i++)
        {
            CaptureCandidate child = children[i];

            if (child != exclude)
            {
                onRemoved(child);

                if (child.GetFirstZone() == node)
                {
                    child.SetZones(this, child.GetSecondZone());
                }
                else
                {
                    child.SetZones(this, child.GetFirstZone());
                }

                AddChild(child);
            }
        }
    }

    private void Build(CaptureCandidate candidate, Action<CaptureCandidate> onAdded, Action<CaptureCandidate> onRemoved)
    {
        SetChildren(new List<CaptureCandidate>());

        _space = candidate.GetGrid();
        _bounds = candidate.GetBounds();
        SetCost(candidate.GetScore());

        // Children are attached and their candidates moved before duplicates are dropped. Only the
        // survivors are reported through onAdded, and the children's lists are cleared last, after
        // being read.
        BoundsNode first = candidate.GetFirstZone();
        BoundsNode second = candidate.GetSecondZone();

        SetLeft(first);
        SetRight(second);
        SetWeight(first.GetVolume() + second.GetVolume());

        _volume = _bounds.size.x * _bounds.size.y * _bounds.size.z;

        first.SetParent(this);
        second.SetParent(this);

        AdoptChildren(candidate, onRemoved, first);
        AdoptChildren(candidate, onRemoved, second);

        RemoveDuplicates();

        for (int i = 0; i < GetCandidates().Count; i++)
        {
            onAdded(GetCandidates()[i]);
        }

        first.ClearCandidates();
        second.ClearCandidates();
    }

    /// <summary>
    /// After adoption, two candidates can join the same pair of zones: X–Z and Y–Z both become
    /// this–Z once X and Y merge. For any two with differing sort keys and the same zones in either
    /// order, the earlier one is kept. The later one is removed here and from its second zone's
    /// list, which throws if it is missing there; j-- re-checks the item that shifts into slot j.
    /// </summary>
    private void RemoveDuplicates()
    {
        for (int i = 0; i < GetCandidates().Count; i++)
        {
            CaptureCandidate current = GetCandidates()[i];

            for (int j = i + 1; j < GetCandidates().Count; j++)
            {
                CaptureCandidate other = GetCandidates()[j];

                if (current.GetSortKey() != other.GetSortKey())
                {
                    if (other.GetFirstZone() == current.GetFirstZone() && other.GetSecondZone() == current.GetSecondZone() ||
                        other.GetFirstZone() == current.GetSecondZone() && other.GetSecondZone() == current.GetFirstZone())
                    {
                        TransformUtility.RemoveItemAt<CaptureCandidate>(GetCandidates(), j--);

                        if (!other.GetSecondZone().GetCandidates().Remove(other))
                        {
                            throw new Exception(StringDecoder.GetString(-62493181));
                        }
                    }
                }
            }
        }
    }

    private void AddChild(CaptureCandidate candidate)
    {
        GetCandidates().Add(candidate);
    }

    public void ClearCandidates()
    {
        SetChildren(null);
    }

    /// <summary>
    /// Clears the link to node. If this group then has no children and has a parent, it detaches
    /// itself from the parent in turn. The result is the lowest node on the way up that still has a
    /// child, or the topmost emptied node once pruning reaches a node with no parent.
    /// </summary>
    public BoundsNode Detach(BoundsNode node)
    {
        if (GetLeft() == node)
        {
            SetLeft(null);
        }

        if (GetRight() == node)
        {
            SetRight(null);
        }

        if (GetLeft() == null && GetRight() == null && GetParent() != null)
        {
            return GetParent().Detach(this);
        }

        return this;
    }
}
