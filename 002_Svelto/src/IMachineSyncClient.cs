/*
 * Client side of machine synchronisation, which reads state from a Unity BitStream.
 */
using UnityEngine;

public interface IMachineSyncClient
{
    void ReceiveData(BitStream stream);
}
