/*
 * Cube catalogue contract: creates a service request and returns all cubes, those in a category,
 * or one by type id.
 */
using System.Collections.Generic;
using Svelto.ServiceLayer;

internal interface ICubeCatalog2 {
    IServiceRequest CreateRequest();
    List<CubeAssetData> GetAllCubes();
    List<CubeAssetData> GetCubesByCategory(CubeCategory category);
    CubeAssetData GetCube(CubeTypeID cubeType);
    CubeAssetData GetCubeData(CubeTypeID cubeType);
}
