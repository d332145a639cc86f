/*
 * The client's end of the robot state sync, on the network view holder.
 */
using UnityEngine;

internal sealed class NetworkMachineSyncUnityClient : MonoBehaviour
{
}
