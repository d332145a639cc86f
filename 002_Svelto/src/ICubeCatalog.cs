/*
 * Cube type lookup. It lists the known CubeTypeID keys and maps names, GameObjects or uint ids to
 * a CubeTypeID. It also checks validity and accepts a callback for when the catalog is ready.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public interface ICubeCatalog
{
    List<CubeTypeID> cubeKeys { get; }

    CubeTypeData CubeTypeDataOf(CubeTypeID index);

    CubeTypeID GetCubeType(string cubeName);

    CubeTypeID GetCubeType(GameObject cubeObject);

    CubeTypeID GetCubeType(uint id);

    bool IsCubeValid(CubeTypeID type);

    bool IsCubeAlwaysInlocked(CubeTypeID type);

    void RunWhenCubeCatalogReady(Action onReady);
}
