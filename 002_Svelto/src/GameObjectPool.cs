/*
 * Pools of GameObjects: one per prefab, and one per name and id for plain objects built by name.
 * Preallocate builds objects ahead, hands each to the create callback and pools it; Use takes a
 * pooled object, or builds one (with the create callback) when the pool is empty, hands a reused
 * one's transform to the reuse callback, and activates it; Recycle puts an object back in the pool
 * it came from, deactivated when asked, and ignores one already pooled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public sealed class GameObjectPool
{
    Dictionary<string, Stack<GameObject>> _pools = new Dictionary<string, Stack<GameObject>>();
    Dictionary<GameObject, string> _poolOf = new Dictionary<GameObject, string>();
    HashSet<GameObject> _pooled = new HashSet<GameObject>();

    public void Preallocate(GameObject prefab, int count, Action<GameObject> onCreate)
    {
        for (int i = 0; i < count; i++)
            Recycle(Build(prefab.name, () => Object.Instantiate(prefab) as GameObject, onCreate), 0, true);
    }

    public void Preallocate(string name, int poolId, int count, Action<GameObject> onCreate)
    {
        for (int i = 0; i < count; i++)
            Recycle(Build(name + poolId, () => new GameObject(name), onCreate), poolId, true);
    }

    public GameObject Use(GameObject prefab)
    {
        return Use(prefab, null, null);
    }

    public GameObject Use(GameObject prefab, Action<Component> onReuse, Action<GameObject> onCreate)
    {
        return Take(prefab.name, () => Object.Instantiate(prefab) as GameObject, onReuse, onCreate);
    }

    public GameObject Use(string name, int poolId, Action<Component> onReuse, Action<GameObject> onCreate)
    {
        return Take(name + poolId, () => new GameObject(name), onReuse, onCreate);
    }

    public void Recycle(GameObject pooledObject, int poolId)
    {
        Recycle(pooledObject, poolId, true);
    }

    public void Recycle(GameObject pooledObject, int poolId, bool deactivate)
    {
        if (pooledObject == null || _pooled.Contains(pooledObject) || !_poolOf.ContainsKey(pooledObject))
            return;

        _pooled.Add(pooledObject);
        _pools[_poolOf[pooledObject]].Push(pooledObject);
        if (deactivate && pooledObject.activeSelf)
            pooledObject.SetActive(false);
    }

    GameObject Take(string key, Func<GameObject> create, Action<Component> onReuse, Action<GameObject> onCreate)
    {
        GameObject pooledObject;
        Stack<GameObject> pool;
        if (_pools.TryGetValue(key, out pool) && pool.Count > 0)
        {
            pooledObject = pool.Pop();
            _pooled.Remove(pooledObject);
            if (onReuse != null)
                onReuse(pooledObject.transform);
        }
        else
            pooledObject = Build(key, create, onCreate);

        pooledObject.SetActive(true);
        return pooledObject;
    }

    GameObject Build(string key, Func<GameObject> create, Action<GameObject> onCreate)
    {
        if (!_pools.ContainsKey(key))
            _pools[key] = new Stack<GameObject>();

        GameObject built = create();
        _poolOf[built] = key;
        if (onCreate != null)
            onCreate(built);
        return built;
    }
}
