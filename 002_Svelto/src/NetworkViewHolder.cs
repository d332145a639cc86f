/*
 * The object that holds the process's network view and the network components on it, made on
 * first use.
 */
using UnityEngine;

internal sealed class NetworkViewHolder : MonoBehaviour
{
    static NetworkViewHolder _instance;

    public static NetworkViewHolder GetInstance()
    {
        if (_instance == null)
        {
            GameObject holder = new GameObject("NetworkViewHolder");
            holder.AddComponent<NetworkView>();
            _instance = holder.AddComponent<NetworkViewHolder>();
        }
        return _instance;
    }

    public T GetOrAddComponent<T>() where T : Component
    {
        T component = GetComponent<T>();
        return component != null ? component : gameObject.AddComponent<T>();
    }
}
