/*
 * Carries a machine spawn as a network packet. The byte-array constructor passes decoding to the
 * NetworkViewPacket base. Serialize appends slot, owner, label, checksum and compressed position
 * and rotation to the machine model's own binary stream.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;

sealed class MachineSpawnMessage : NetworkViewPacket
{
   public MachineModel Machine;
   public int           Slot;
   public Vector3       Position;
   public Quaternion    Rotation;
   public uint          OwnerId;
   public string        Label;
   public uint          Checksum;

   public MachineSpawnMessage(byte[] data) : base(data)
   {}

   public MachineSpawnMessage(MachineModel machineModel, int slot, Vector3 position, Quaternion rotation, uint ownerId, string label, uint checksum, NetworkViewID networkViewID)
   {
      this.Machine = machineModel;
      this.Slot = slot;
      this.Position = position;
      this.Rotation = rotation;
      this.OwnerId = ownerId;
      this.Label = label;
      this.Checksum = checksum;
      ViewId = networkViewID;
   }

   public override byte[] Serialize()
   {
      byte[] finalBytes;
      using (MemoryStream ms = Machine.BuildBinaryStream())
      {
         // Slot is cut to one byte, so only 0 to 255 survive; for example, 256 is written as 0.
         ms.WriteByte((byte) Slot);
         ms.Write(BitConverter.GetBytes(OwnerId), 0, 4);
         var enc = new ASCIIEncoding();
         // The label goes out as a four-byte length followed by ASCII bytes. ASCIIEncoding emits
         // one byte per char, so the byte count matches Label.Length.
         ms.Write(BitConverter.GetBytes(Label.Length), 0, 4);
         ms.Write(enc.GetBytes(Label), 0, Label.Length);
         ms.Write(BitConverter.GetBytes(Checksum), 0, 4);
         var compPos = DataCompressor.CompressVector3(Position, DataCompressor.CompressionType.MachinePosition);
         var rotPos = DataCompressor.CompressQuaternion(Rotation, DataCompressor.CompressionType.MachineRotation);
         // Only the first two bytes of each compressed component are written. Rotation sends x, y
         // and z without w, giving 12 bytes for both together.
         ms.Write(BitConverter.GetBytes(compPos.x), 0, 2);
         ms.Write(BitConverter.GetBytes(compPos.y), 0, 2);
         ms.Write(BitConverter.GetBytes(compPos.z), 0, 2);
         ms.Write(BitConverter.GetBytes(rotPos.x), 0, 2);
         ms.Write(BitConverter.GetBytes(rotPos.y), 0, 2);
         ms.Write(BitConverter.GetBytes(rotPos.z), 0, 2);
         finalBytes = ms.ToArray();
      }
      return finalBytes;
   }
}
