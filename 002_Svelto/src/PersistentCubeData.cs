/*
 * The fixed data of one cube type that every placed cube of that type shares: its id, category,
 * weapon category and the flags of which faces connect, hide a neighbour or take a placement.
 */
using System;

[Serializable]
public sealed class PersistentCubeData
{
    public CubeTypeID cubeType;
    public CubeCategory category;
    public WeaponCategory weaponCategory;
    public CubeFaces selectableFaces = new CubeFaces();
    public CubeOccludingFaces occludingFaces = new CubeOccludingFaces();
    public CubePlacementFaces placementFaces = new CubePlacementFaces();
}
