/*
 * Keeps inactive copies of prefabs for reuse, by prefab name and pool id (-1 when none is given).
 * Preallocate makes copies ahead and runs the set-up callback on each; Use hands back a kept copy,
 * or makes one (running the set-up callback) when none is left; Recycle returns a copy to its
 * pool. A prefab named by a string is the one Resources.Load finds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

internal sealed class GameObjectPool
{
    readonly Dictionary<string, Stack<GameObject>> _pools = new Dictionary<string, Stack<GameObject>>();
    readonly Dictionary<GameObject, string> _prefabNames = new Dictionary<GameObject, string>();

    public void Preallocate(GameObject prefab, int count, Action<GameObject> onCreate)
    {
        for (int i = 0; i < count; i++)
            Recycle(Create(prefab, prefab.name, -1, onCreate), -1, true);
    }

    public void Preallocate(string prefabName, int poolId, int count, Action<GameObject> onCreate)
    {
        GameObject prefab = Resources.Load(prefabName) as GameObject;
        for (int i = 0; i < count; i++)
            Recycle(Create(prefab, prefabName, poolId, onCreate), poolId, true);
    }

    public GameObject Use(GameObject prefab)
    {
        return Use(prefab, null, null);
    }

    public GameObject Use(GameObject prefab, Action<Component> onReuse, Action<GameObject> onCreate)
    {
        return Take(prefab, prefab.name, -1, onReuse, onCreate);
    }

    public GameObject Use(string prefabName, int poolId, Action<Component> onReuse, Action<GameObject> onCreate)
    {
        return Take(null, prefabName, poolId, onReuse, onCreate);
    }

    public void Recycle(GameObject instance, int poolId)
    {
        Recycle(instance, poolId, false);
    }

    public void Recycle(GameObject instance, int poolId, bool deactivate)
    {
        string prefabName;
        if (!_prefabNames.TryGetValue(instance, out prefabName))
            prefabName = instance.name;
        Stack<GameObject> pool = Pool(prefabName, poolId);
        if (pool.Contains(instance))
            return;
        pool.Push(instance);
        if (deactivate)
            instance.SetActive(false);
    }

    GameObject Take(GameObject prefab, string prefabName, int poolId, Action<Component> onReuse, Action<GameObject> onCreate)
    {
        Stack<GameObject> pool = Pool(prefabName, poolId);
        while (pool.Count > 0)
        {
            GameObject instance = pool.Pop();
            if (instance == null)
                continue;
            if (onReuse != null)
                onReuse(instance.transform);
            return instance;
        }
        if (prefab == null)
            prefab = Resources.Load(prefabName) as GameObject;
        return Create(prefab, prefabName, poolId, onCreate);
    }

    GameObject Create(GameObject prefab, string prefabName, int poolId, Action<GameObject> onCreate)
    {
        GameObject instance = UnityEngine.Object.Instantiate(prefab) as GameObject;
        _prefabNames[instance] = prefabName;
        if (onCreate != null)
            onCreate(instance);
        return instance;
    }

    Stack<GameObject> Pool(string prefabName, int poolId)
    {
        string key = prefabName + "#" + poolId;
        Stack<GameObject> pool;
        if (!_pools.TryGetValue(key, out pool))
        {
            pool = new Stack<GameObject>();
            _pools.Add(key, pool);
        }
        return pool;
    }
}
