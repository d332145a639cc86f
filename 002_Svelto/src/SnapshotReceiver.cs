/*
 * Decodes a machine snapshot: a player index byte, then a MachineState read from a fixed number of
 * bytes. For a registered machine that is not the local player, it builds a one-entry
 * MovementSnapshot and pushes it into that player's history when it is newer than the last stored
 * frame.
 */
using System.IO;
using UnityEngine;
using Svelto.IoC;

internal sealed class SnapshotReceiver
    {
        [Inject]
        public ChunkRepository Registry { private get; set; }

        [Inject]
        public SessionMachines SnapshotStore { private get; set; }

        public void ReceiveSnapshot(byte[] bytes)
        {
            using (MemoryStream ms = new MemoryStream(bytes))
            using (BinaryReader reader = new BinaryReader(ms))
            {
                // A single byte, so player indexes range from 0 to 255.
                int i = (int)reader.ReadByte();

                MachineState data = new MachineState(reader.ReadBytes(MachineState.GetVersion()));
                MovementSnapshot.WeaponState receiveData = new MovementSnapshot.WeaponState();
                receiveData.aimPoint = data.Position;
                MovementSnapshot pm;
                if (!Registry.IsLocalPlayer(i) && Registry.HasMachine(i))
                {
                    pm = new MovementSnapshot(1, receiveData);
                    pm.stateList[0].position = data.Physics.position;
                    pm.stateList[0].rotation = data.Physics.rotation;
                    pm.stateList[0].velocity = data.Physics.velocity;
                    pm.timeStamp = data.Timestamp;

                    PlayerHistoryBuffer<MovementSnapshot> c = SnapshotStore.GetMovementHistory(i);
                    int currentCapacity = c.GetCapacity();

                    MovementSnapshot lastMessage;
                    // This is the slot written most recently in the ring buffer. For example,
                    // write index 0 with capacity 8 gives (0 - 1 + 8) % 8 = 7.
                    int lastPosition = (c.GetWriteIndex() - 1 + currentCapacity) % currentCapacity;

                    lastMessage = c.GetFrame(lastPosition);

                    // Frames with a timestamp equal to or older than the last stored one are
                    // dropped, unless the last stored timestamp is negative.
                    if (data.Timestamp > lastMessage.timeStamp || lastMessage.timeStamp < 0)
                        c.Push(pm);
                }
            }
        }
    }
