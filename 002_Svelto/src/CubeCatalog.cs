/*
 * The cube types the client knows, each with its catalog entry (name, sprite, prefab, persistent
 * data). The entries are the build's cube list, which is set up in the editor and is not part of
 * this source: the catalog reads them from CubeList.txt beside the program (none when it is
 * absent), one cube type a line: id, name (also the sprite's), category, weapon category and the
 * mask of faces that connect (bit n for CubeFace n). Each prefab is a blank placeholder, the art
 * being missing: a body filling one grid cell (its collider on a child, on the layer the garage's
 * cube aim looks at), its physics values and one part. The catalog is
 * ready from the start and runs the callers' ready callbacks at once. No cube type here is marked
 * as always unlocked.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

internal sealed class CubeCatalog : ICubeCatalog
{
    Dictionary<CubeTypeID, CubeTypeData> _cubeTypes = new Dictionary<CubeTypeID, CubeTypeData>();

    public CubeCatalog()
    {
        string path = Path.Combine(AppContext.BaseDirectory, "CubeList.txt");
        if (!File.Exists(path))
            return;
        foreach (string line in File.ReadAllLines(path))
        {
            string[] column = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (column.Length < 5 || column[0].StartsWith("#"))
                continue;
            CubeTypeID type = new CubeTypeID(uint.Parse(column[0]));
            uint faces = uint.Parse(column[4]);
            PersistentCubeData data = new PersistentCubeData { cubeType = type, category = (CubeCategory)Enum.Parse(typeof(CubeCategory), column[2]), weaponCategory = (WeaponCategory)Enum.Parse(typeof(WeaponCategory), column[3]) };
            data.selectableFaces = new CubeFaces { up = (faces & 1) != 0, down = (faces & 2) != 0, front = (faces & 4) != 0, back = (faces & 8) != 0, right = (faces & 16) != 0, left = (faces & 32) != 0 };
            _cubeTypes[type] = new CubeTypeData { name = column[1], spriteName = column[1], active = true, prefab = Placeholder(column[1]), cubeData = data };
        }
    }

    static GameObject Placeholder(string name)
    {
        GameObject prefab = (GameObject)Resources.Load("Cubes/" + name);
        if (prefab.GetComponent<Rigidbody>() == null)
        {
            GameObject collider = new GameObject("Collider");
            collider.transform.parent = prefab.transform;
            collider.layer = PhysicsLayers.LayerIndexTwo;
            collider.AddComponent<BoxCollider>().size = Vector3.one * CubeGeometry.ScaleFloatToCell(1f);
            prefab.AddComponent<Rigidbody>().isKinematic = true;
            prefab.AddComponent<CubeInstance>();
            new GameObject("Part").transform.parent = prefab.transform;
        }
        return prefab;
    }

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
