/*
 * Server side of machine synchronisation, which writes state into a Unity BitStream.
 */
using UnityEngine;

public interface IMachineSyncServer
{
    void SendData(BitStream stream);
}
