/*
 * The cube types the client knows, each with its catalog entry (name, sprite, prefab, persistent
 * data). The entries are the build's cube list, which is set up in the editor and is not part of
 * this source, so the catalog holds none; it is ready from the start and runs the callers' ready
 * callbacks at once. No cube type here is marked as always unlocked.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

internal sealed class CubeCatalog : ICubeCatalog
{
    Dictionary<CubeTypeID, CubeTypeData> _cubeTypes = new Dictionary<CubeTypeID, CubeTypeData>();

    public List<CubeTypeID> cubeKeys
    {
        get { return new List<CubeTypeID>(_cubeTypes.Keys); }
    }

    public CubeTypeData CubeTypeDataOf(CubeTypeID index)
    {
        return _cubeTypes[index];
    }

    public CubeTypeID GetCubeType(string cubeName)
    {
        foreach (KeyValuePair<CubeTypeID, CubeTypeData> cubeType in _cubeTypes)
        {
            if (cubeType.Value.name == cubeName)
                return cubeType.Key;
        }
        throw new KeyNotFoundException(cubeName);
    }

    public CubeTypeID GetCubeType(GameObject cubeObject)
    {
        return GetCubeType(cubeObject.name);
    }

    public CubeTypeID GetCubeType(uint id)
    {
        return new CubeTypeID(id);
    }

    public bool IsCubeValid(CubeTypeID type)
    {
        return _cubeTypes.ContainsKey(type);
    }

    public bool IsCubeAlwaysInlocked(CubeTypeID type)
    {
        return false;
    }

    public void RunWhenCubeCatalogReady(Action onReady)
    {
        onReady();
    }
}
