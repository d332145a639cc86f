/*
 * Acts as a leaf in a bounds tree, built from a set of colliders. The constructor merges the world
 * bounds of each collider that is not a trigger, not a WheelCollider and not carrying one excluded
 * tag. It destroys each merged collider and stores the merged volume. A collider carrying a second
 * tag marks the zone special. As a leaf it has no children, always reports empty, and Detach just
 * returns the parent.
 */
using System.Collections.Generic;
using UnityEngine;

internal sealed class ColliderZone : BoundsNode
{
    private Bounds _bounds;

    private bool _hasBounds;

    private float _volume;

    private bool _isSpecial;

    private bool _isActive;

    private List<CaptureCandidate> _candidates;

    private BoundsNode _parent;

    public ColliderZone(Collider[] allColliders)
    {
        this.SetActive(false);
        this.SetCandidates(new List<CaptureCandidate>());
        this.SetSpecial(false);
        for (int i = 0; i < allColliders.Length; i++)
        {
            Collider collider = allColliders[i];
            // The special tag is checked on every collider, including triggers and excluded ones,
            // so any of them can mark the zone.
            if (collider.CompareTag(StringDecoder.GetString(-62492779)))
            {
                this.SetSpecial(true);
            }
            if (!collider.isTrigger && !(collider is WheelCollider) && !collider.CompareTag(StringDecoder.GetString(-62492759)))
            {
                // The first qualifying collider seeds the box. Encapsulating into the default
                // Bounds instead would stretch the box to include the world origin.
                if (!this._hasBounds)
                {
                    this._hasBounds = true;
                    this._bounds = new Bounds(collider.bounds.center, collider.bounds.size);
                }
                else
                {
                    this._bounds.Encapsulate(collider.bounds);
                }
                // Merged colliders are removed through Object.Destroy, so this zone's box stands
                // in for them. Skipped colliders stay in place.
                UnityEngine.Object.Destroy(collider);
            }
        }
        // If no collider qualifies, the bounds keep their default zero size and the volume is 0.
        Vector3 size = this._bounds.size;
        this.SetVolume(size.x * size.y * size.z);
    }

    public float GetVolume()
    {
        return this._volume;
    }

    private void SetVolume(float value)
    {
        this._volume = value;
    }

    public double GetDistance()
    {
        return 1.0;
    }

    public Bounds GetBounds()
    {
        return this._bounds;
    }

    public bool IsEmpty()
    {
        return true;
    }

    private void SetSpecial(bool value)
    {
        this._isSpecial = value;
    }

    public bool IsSpecial()
    {
        return this._isSpecial;
    }

    public void SetActive(bool value)
    {
        this._isActive = value;
    }

    public bool IsActive()
    {
        return this._isActive;
    }

    public List<CaptureCandidate> GetCandidates()
    {
        return this._candidates;
    }

    private void SetCandidates(List<CaptureCandidate> value)
    {
        this._candidates = value;
    }

    public BoundsNode GetLeft()
    {
        return null;
    }

    public BoundsNode GetRight()
    {
        return null;
    }

    public BoundsNode GetParent()
    {
        return this._parent;
    }

    public void SetParent(BoundsNode value)
    {
        this._parent = value;
    }

    public void AddCandidate(CaptureCandidate candidate)
    {
        this.GetCandidates().Add(candidate);
    }

    /// <summary>
    /// This sets the list to null rather than emptying it, so AddCandidate, and any caller of
    /// GetCandidates, must not rely on a list afterwards.
    /// </summary>
    public void ClearCandidates()
    {
        this.SetCandidates(null);
    }

    public BoundsNode Detach(BoundsNode node)
    {
        return this.GetParent();
    }

    public void Recalculate()
    {
    }
}
