/*
 * Builds the object of a cube from its type's prefab in the cube catalog, at a world pose or at a
 * grid position (the origin when it is not on the grid); a subclass may build the copy its way.
 * A static cube goes on the static cube layer, as static chunks do.
 */
using Svelto.IoC;
using UnityEngine;

public abstract class CubeFactory
{
    [Inject]
    public ICubeCatalog CubeCatalog { private get; set; }

    protected GameObject BuildCube(CubeTypeID type, bool isStatic, Vector3 position, Quaternion rotation)
    {
        GameObject cube = Instantiate(CubeCatalog.CubeTypeDataOf(type).prefab);
        cube.transform.position = position;
        cube.transform.rotation = rotation;
        if (isStatic)
            cube.layer = PhysicsLayers.LayerIndexSeven;
        return cube;
    }

    protected virtual GameObject Instantiate(GameObject prefab)
    {
        return Object.Instantiate(prefab) as GameObject;
    }

    protected GameObject BuildCube(CubeTypeID type, bool isStatic, bool onGrid, Byte3 gridPosition)
    {
        Vector3 position = onGrid ? CubeGeometry.ByteGridToWorld(gridPosition) : Vector3.zero;
        return BuildCube(type, isStatic, position, Quaternion.identity);
    }
}
