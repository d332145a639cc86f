/*
 * Extends ICubeFactory with static cubes built at a given pose and dummy cubes flagged onGrid.
 */
using UnityEngine;

public interface IEditorCubeFactory : ICubeFactory
{
    GameObject BuildStaticCube(CubeTypeID ID, Vector3 position, Quaternion rotation);

    GameObject BuildDummyCube(CubeTypeID ID, bool onGrid);
}
