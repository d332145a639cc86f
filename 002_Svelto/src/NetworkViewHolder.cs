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
            // As a scene view's, its id is the same at the server and every client: the one each
            // allocates after the events view's (OnlineEventDispatcher).
            holder.AddComponent<NetworkView>().viewID = Network.AllocateViewID();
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
