/*
 * On disable, returns its GameObject to the pool given to SetPool, along with its ID, or -1 if no
 * ID was given.
 */
using UnityEngine;

public class AutoRecycleBehaviour : MonoBehaviour
{
    public void SetPool(GameObjectPool pool)
    {
        SetPool(pool, -1);
    }

    public void SetPool(GameObjectPool pool, int poolID)
    {
        _pool = pool;
        _poolID = poolID;
    }

    void OnDisable()
    {
        // SetPool must run before the object is first disabled.
        _pool.Recycle(gameObject, _poolID);
    }

    GameObjectPool _pool;
    int _poolID = -1;
}
