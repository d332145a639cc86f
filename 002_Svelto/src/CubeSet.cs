/*
 * The cubes of a saved robot, one state (type, grid position, facing) per grid position.
 */
using System.Collections.Generic;

internal sealed class CubeSet
{
    private readonly Dictionary<Byte3, CubeOrientationState> cubes = new Dictionary<Byte3, CubeOrientationState>();

    /// <summary>
    /// A second state at the same position replaces the first.
    /// </summary>
    public void Add(CubeOrientationState state)
    {
        cubes[state.Position] = state;
    }

    public int GetCubeCount()
    {
        return cubes.Count;
    }

    public IEnumerable<CubeOrientationState> GetCubes()
    {
        return cubes.Values;
    }

    /// <summary>
    /// Null when no cube sits at that position.
    /// </summary>
    public CubeOrientationState GetCubeAt(Byte3 position)
    {
        CubeOrientationState state;
        cubes.TryGetValue(position, out state);
        return state;
    }
}
