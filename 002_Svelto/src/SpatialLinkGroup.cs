using System;
using System.Collections.Generic;
using UnityEngine;

internal sealed class SpatialLinkGroup : BoundsNode
{
    private Bounds _bounds;
    private ISpatialSpace _space;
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

    public float Weight()
    {
        return _weight;
    }

    private void SetWeight(float weight)
    {
        _weight = weight;
    }

    public double Cost()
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

    public bool IsSpecial()
    {
        return false;
    }

    public bool IsLocked()
    {
        return false;
    }

    public float GetVolume()
    {
        return (float)_volume;
    }

    public BoundsNode Parent()
    {
        return _parent;
    }

    public void SetParent(BoundsNode parent)
    {
        _parent = parent;
    }

    public List<CaptureCandidate> Children()
    {
        return _children;
    }

    private void SetChildren(List<CaptureCandidate> children)
    {
        _children = children;
    }

    public BoundsNode LeftNode()
    {
        return _left;
    }

    private void SetLeft(BoundsNode node)
    {
        _left = node;
    }

    public BoundsNode RightNode()
    {
        return _right;
    }

    private void SetRight(BoundsNode node)
    {
        _right = node;
    }

    public void Recalculate()
    {
        if (LeftNode() == null && RightNode() == null)
        {
            throw new Exception(StringDecoder.GetString(-62493060));
        }

        SetWeight(0f);

        if (LeftNode() != null)
        {
            SetWeight(Weight() + LeftNode().Weight());
        }

        if (RightNode() != null)
        {
            SetWeight(Weight() + RightNode().Weight());
        }

        SetCost(CaptureCandidate.ComputeScore(_space, Weight(), _volume, LeftNode(), RightNode()) * 4d);
    }

    private void AdoptChildren(CaptureCandidate exclude, Action<CaptureCandidate> onRemoved, BoundsNode node)
    {
        List<CaptureCandidate> children = node.Children();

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

        BoundsNode first = candidate.GetFirstZone();
        BoundsNode second = candidate.GetSecondZone();

        SetLeft(first);
        SetRight(second);
        SetWeight(first.Weight() + second.Weight());

        _volume = _bounds.size.x * _bounds.size.y * _bounds.size.z;

        first.SetParent(this);
        second.SetParent(this);

        AdoptChildren(candidate, onRemoved, first);
        AdoptChildren(candidate, onRemoved, second);

        RemoveDuplicates();

        for (int i = 0; i < Children().Count; i++)
        {
            onAdded(Children()[i]);
        }

        first.ClearChildren();
        second.ClearChildren();
    }

    private void RemoveDuplicates()
    {
        for (int i = 0; i < Children().Count; i++)
        {
            CaptureCandidate current = Children()[i];

            for (int j = i + 1; j < Children().Count; j++)
            {
                CaptureCandidate other = Children()[j];

                if (current.GetSortKey() != other.GetSortKey())
                {
                    if (other.GetFirstZone() == current.GetFirstZone() && other.GetSecondZone() == current.GetSecondZone() ||
                        other.GetFirstZone() == current.GetSecondZone() && other.GetSecondZone() == current.GetFirstZone())
                    {
                        Children().RemoveAt(j--);

                        if (!other.GetSecondZone().Children().Remove(other))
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
        Children().Add(candidate);
    }

    public void ClearChildren()
    {
        SetChildren(null);
    }

    public BoundsNode Detach(BoundsNode node)
    {
        if (LeftNode() == node)
        {
            SetLeft(null);
        }

        if (RightNode() == node)
        {
            SetRight(null);
        }

        if (LeftNode() == null && RightNode() == null && Parent() != null)
        {
            return Parent().Detach(this);
        }

        return this;
    }
}
