/*
 * Pairs two bounds-tree zones with the box that encloses both and a cost score, and orders
 * candidates by that score. SetZones stores the pair and recomputes the box and the score in one
 * step, so the score always matches the current zones. Lower scores sort first, and equal scores
 * fall back to a creation id.
 */
using System;
using UnityEngine;

internal sealed class CaptureCandidate : IComparable<CaptureCandidate>
{
    /// <summary>
    /// A counter shared by all instances. Each constructor takes the next value, so every candidate
    /// gets a distinct id that serves as sort key and tie-breaker.
    /// </summary>
    private static uint _nextId;
    private Bounds _bounds;
    private uint _id;
    private ISpatialSpace _grid;
    private double _score;
    private BoundsNode _firstZone;
    private BoundsNode _secondZone;

    public CaptureCandidate(BoundsNode firstZone, BoundsNode secondZone, ISpatialSpace grid)
    {
        this._grid = grid;
        this.SetZones(firstZone, secondZone);
        this._id = _nextId++;
    }

    public object GetSortKey()
    {
        return this._id;
    }

    public double GetScore()
    {
        return this._score;
    }

    private void SetScore(double value)
    {
        this._score = value;
    }

    public BoundsNode GetFirstZone()
    {
        return this._firstZone;
    }

    private void SetFirstZone(BoundsNode value)
    {
        this._firstZone = value;
    }

    public BoundsNode GetSecondZone()
    {
        return this._secondZone;
    }

    private void SetSecondZone(BoundsNode value)
    {
        this._secondZone = value;
    }

    public Bounds GetBounds()
    {
        return this._bounds;
    }

    public ISpatialSpace GetGrid()
    {
        return this._grid;
    }

    /// <summary>
    /// Adds a distance term and a wasted-space term, both measured against the grid. Example: a
    /// 10x10x10 grid has squared diagonal 300. Centers with squared distance 75 give sqrt(75/300) =
    /// 0.5. Merged minus combined volume of 8, over grid volume 1000, gives 0.008, whose cube root
    /// is 0.2. The score is (0.5*1.5 + 0.2*3.5)*1 = 1.45.
    /// </summary>
    public static double ComputeScore(ISpatialSpace grid, double combinedVolume, double mergedVolume, BoundsNode firstZone, BoundsNode secondZone)
    {
        Bounds gridBounds = grid.Bounds;
        Vector3 gridDiagonal = gridBounds.max - gridBounds.min;
        double gridSqrDiagonal = gridDiagonal.sqrMagnitude;
        double zoneDistance = 0.0;
        float multiplier = 1f;
        if (firstZone != null && secondZone != null)
        {
            Vector3 center = firstZone.GetBounds().center;
            Vector3 center2 = secondZone.GetBounds().center;
            Vector3 centerOffset = center - center2;
            zoneDistance = centerOffset.sqrMagnitude;
            zoneDistance = Math.Sqrt(zoneDistance / gridSqrDiagonal);
        }
        else
        {
            // If either zone is missing, the distance term stays 0 and the total is doubled
            // instead.
            multiplier = 2f;
        }
        Vector3 size = gridBounds.size;
        double gridVolume = size.x * gridBounds.size.y * gridBounds.size.z;
        double wastedRatio = (mergedVolume - combinedVolume) / gridVolume;
        // The cube root is applied only above zero. Overlapping zones, whose volumes sum past the
        // merged box, give a negative value that passes through unchanged and lowers the score.
        if (wastedRatio > double.Epsilon)
        {
            wastedRatio = Math.Pow(wastedRatio, 0.3333333333333333);
        }
        return (zoneDistance * 1.5 + wastedRatio * 3.5) * multiplier;
    }

    private void Recalculate()
    {
        this._bounds = new Bounds(this.GetFirstZone().GetBounds().center, this.GetFirstZone().GetBounds().size);
        this._bounds.Encapsulate(this.GetSecondZone().GetBounds());
        // A special zone on either side pins the score at float.MaxValue, so such pairs sort after
        // every pair with a finite score.
        if (this.GetFirstZone().IsSpecial() || this.GetSecondZone().IsSpecial())
        {
            this.SetScore(float.MaxValue);
        }
        else
        {
            double combinedVolume = this.GetFirstZone().GetVolume() + this.GetSecondZone().GetVolume();
            Vector3 size = this._bounds.size;
            double mergedVolume = size.x * this._bounds.size.y * this._bounds.size.z;
            this.SetScore(ComputeScore(this._grid, combinedVolume, mergedVolume, this.GetFirstZone(), this.GetSecondZone()));
        }
    }

    public void SetZones(BoundsNode firstZone, BoundsNode secondZone)
    {
        this.SetFirstZone(firstZone);
        this.SetSecondZone(secondZone);
        this.Recalculate();
    }

    /// <summary>
    /// Compares score first, then id. Only the same id returns 0, so candidates with equal scores
    /// stay distinct in sorted containers.
    /// </summary>
    public int CompareTo(CaptureCandidate other)
    {
        if (this.GetScore() < other.GetScore())
        {
            return -1;
        }
        if (this.GetScore() > other.GetScore())
        {
            return 1;
        }
        if (this._id == other._id)
        {
            return 0;
        }
        if (this._id > other._id)
        {
            return 1;
        }
        return -1;
    }
}
