/*
 * Decides whether one cell can reach another through neighbouring cells of the injected grid,
 * using an A*-style search. IsReachable keeps an open table of PathNode2 entries, keyed by the
 * cell's hash code, and a closed set of expanded cells. Each step pops the entry with the lowest
 * Estimate and expands its neighbours with a step cost of 1 plus a straight-line heuristic from
 * GetDistance. GetNeighbours follows each selectable cube face, in the cell's rotated frame, to
 * the adjacent grid index. Grid must be injected before any search.
 */
using System;
using System.Collections.Generic;
using Svelto.IoC;
using UnityEngine;

internal sealed class GridPathfinder
{
    private ChunkStorage _grid;

    [Inject]
    internal ChunkStorage Grid
    {
        private get
        {
            return this._grid;
        }
        set
        {
            this._grid = value;
        }
    }

    public static float GetDistance(Cell from, Cell to)
    {
        return Vector3.Distance(from.GetGameObject().transform.position, to.GetGameObject().transform.position);
    }

    public bool IsReachable(Cell start, Cell goal)
    {
        // The same cell counts as reachable without consulting the grid.
        if (start == goal)
        {
            return true;
        }
        // Open entries are keyed by the cell's GetHashCode, which PathNode2 mirrors, so additions,
        // lookups and removals all use the same key.
        Dictionary<int, PathNode2> open = new Dictionary<int, PathNode2>();
        HashSet<Cell> closed = new HashSet<Cell>();
        PathNode2 current = new PathNode2(start);
        current.Estimate = GetDistance(start, goal);
        open.Add(start.GetHashCode(), current);
        while (open.Count > 0)
        {
            current = this.PopLowest(open);
            // A cell is closed as soon as it is popped and is never reopened, even if a cheaper
            // route turns up later.
            closed.Add(current.GetOccupant());
            LinkedList<Cell> neighbours = this.GetNeighbours(current.GetOccupant());
            foreach (Cell neighbour in neighbours)
            {
                if (closed.Contains(neighbour))
                {
                    continue;
                }
                PathNode2 existing;
                if (open.TryGetValue(neighbour.GetHashCode(), out existing))
                {
                    // Only the cost part is replaced. The heuristic share (Estimate minus Cost) is
                    // kept and added to the new cost. Example: an entry with Cost 5 and Estimate
                    // 9, reached from a node with Cost 2, becomes Cost 3 and Estimate 7.
                    if (existing.Cost > current.Cost + 1f)
                    {
                        float heuristic = existing.Estimate - existing.Cost;
                        existing.Parent = current;
                        existing.Cost = current.Cost + 1f;
                        existing.Estimate = existing.Cost + heuristic;
                    }
                }
                else if (neighbour != goal)
                {
                    // A new neighbour other than the goal is queued. The goal itself ends the
                    // search with true the first time it appears as a neighbour, before it is ever
                    // queued.
                    PathNode2 node = new PathNode2(neighbour);
                    node.Parent = current;
                    node.Cost = current.Cost + 1f;
                    node.Estimate = node.Cost + GetDistance(neighbour, goal);
                    open.Add(neighbour.GetHashCode(), node);
                }
                else
                {
                    return true;
                }
            }
        }
        // The open table ran out without meeting the goal, so every cell reachable from start was
        // expanded.
        return false;
    }

    /// <summary>
    /// Scans every open entry, so each pop costs time proportional to the table size. On ties the
    /// first entry met in enumeration wins. IsReachable calls this only while Count &gt; 0, so
    /// lowest is never null here.
    /// </summary>
    private PathNode2 PopLowest(Dictionary<int, PathNode2> open)
    {
        PathNode2 lowest = null;
        float lowestEstimate = float.PositiveInfinity;
        foreach (PathNode2 node in open.Values)
        {
            if (node.Estimate < lowestEstimate)
            {
                lowest = node;
                lowestEstimate = node.Estimate;
            }
        }
        open.Remove(lowest.GetHashCode());
        return lowest;
    }

    private LinkedList<Cell> GetNeighbours(Cell cell)
    {
        LinkedList<Cell> neighbours = new LinkedList<Cell>();
        for (int face = 0; face < CubeFaceExtensions.GetFaceCount(); face++)
        {
            // For each face the cube data marks as selectable, the face's unit direction is
            // rotated by the cell object's rotation and added to the cell's grid coordinate.
            // Neighbours therefore follow the cell's orientation, and indices with no block are
            // skipped.
            if (CubeFaceExtensions2.IsSelectableFace(cell.GetCube().GetData(), (CubeFace)face))
            {
                Vector3 direction = CubeGeometry.FaceToDirection((CubeFace)face).ToVector3();
                Vector3 rotated = cell.GetGameObject().transform.rotation * direction;
                Byte3 gridPosition = (Byte3)CubeGeometry.WorldToGrid(cell.GetGameObject().transform.position) + new Byte3(rotated);
                Cell neighbour = this.Grid.GetBlockAtIndex(gridPosition);
                if (neighbour != null)
                {
                    neighbours.AddLast(neighbour);
                }
            }
        }
        return neighbours;
    }

    private sealed class PathNode2
    {
        public PathNode2 Parent;

        public float Cost;

        public float Estimate;

        private Cell _occupant;

        public PathNode2(Cell occupant)
        {
            this.SetOccupant(occupant);
        }

        private void SetOccupant(Cell occupant)
        {
            this._occupant = occupant;
        }

        public Cell GetOccupant()
        {
            return this._occupant;
        }

        /// <summary>
        /// Delegates to the occupant, so PopLowest removes a node under the same key it was added
        /// with.
        /// </summary>
        public override int GetHashCode()
        {
            return this.GetOccupant().GetHashCode();
        }
    }
}
