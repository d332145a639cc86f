/*
 * Builds the garage's cubes: static cubes at a world pose for the robot being edited, and dummy
 * cubes (also static) on the grid origin or off the grid.
 */
using UnityEngine;

internal sealed class EditorCubeFactory : CubeFactory, IEditorCubeFactory
{
    public GameObject BuildStaticCube(CubeTypeID ID, Vector3 position, Quaternion rotation)
    {
        return BuildCube(ID, true, position, rotation);
    }

    public GameObject BuildDummyCube(CubeTypeID ID, bool onGrid)
    {
        return BuildCube(ID, true, onGrid, new Byte3());
    }
}
