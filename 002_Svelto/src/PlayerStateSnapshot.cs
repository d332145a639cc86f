/*
 * Binary form of one player's state: id, orientation, compressed position, a list of damage
 * entries and a timestamp. It is built either from values or from bytes, and Serialize and
 * Deserialize must keep the same field order and widths. Damage entries are written in runs of
 * consecutive equal targetId, with each run stored once as a header plus its length, so the target
 * id is not repeated for every entry.
 */
using System;
using System.IO;

internal class PlayerStateSnapshot : ByteSerializable
{
	public int PlayerId;
	public Byte3 Orientation;
	public UnityEngine.Vector3 Position;
	/// <summary>
	/// Field initializers run before the base(stream) call, so this list already exists whenever
	/// Deserialize appends to it.
	/// </summary>
	public System.Collections.Generic.List<DamageEntry> items =
		new System.Collections.Generic.List<DamageEntry>();
	float timeStamp;

	public PlayerStateSnapshot (int playerId, UnityEngine.Vector3 position, Byte3 orientation,
		System.Collections.Generic.List<DamageEntry> items, float timeStamp)
	{
		this.PlayerId = playerId;
		this.Position = position;
		this.Orientation = orientation;
		this.items = items;

		SetTimeStamp (timeStamp);
	}

	public float GetServerTime()
	{
		return timeStamp;
	}

	void SetTimeStamp (float timeStamp)
	{
		this.timeStamp = timeStamp;
	}

	public PlayerStateSnapshot(byte[] stream) : base(stream)
	{

	}

	public override byte[] Serialize()
	{
		MemoryStream ms = new MemoryStream();

		using (var writer = new BinaryWriter(ms))
		{
			// PlayerId is cast to one byte and read back with ReadByte, so only values 0 to 255
			// round-trip.
			writer.Write((byte) PlayerId);
			writer.Write(Orientation.x);
			writer.Write(Orientation.y);
			writer.Write(Orientation.z);

			// Each coordinate goes through DataCompressor. Deserialize reads each one back as an
			// Int16 and decompresses it with the same MachinePosition type.
			writer.Write(DataCompressor.CompressFloat(Position.x, DataCompressor.CompressionType.MachinePosition));
			writer.Write(DataCompressor.CompressFloat(Position.y, DataCompressor.CompressionType.MachinePosition));
			writer.Write(DataCompressor.CompressFloat(Position.z, DataCompressor.CompressionType.MachinePosition));

			int currentType = 0;
			System.Collections.Generic.List<byte> boneTypeHeaders = new System.Collections.Generic.List<byte>();
			System.Collections.Generic.List<int> boneTypeTreshholds = new System.Collections.Generic.List<int>();

			// A new run starts whenever targetId differs from the previous entry. Example:
			// targetIds [3, 3, 5, 3] give headers [3, 5, 3] and start indices [0, 2, 3]; a later
			// run of the same id is not merged with an earlier one.
			for (int i = 0; i < items.Count; ++i)
			{
				if (boneTypeHeaders.Count == 0 || currentType != items[i].targetId)
				{
					currentType = (byte) items[i].targetId;
					boneTypeHeaders.Add((byte) currentType);
					boneTypeTreshholds.Add(i);
				}
			}

			// The closing index lets each run's length be the difference between neighbouring
			// indices: [0, 2, 3, 4] gives lengths 2, 1 and 1.
			boneTypeTreshholds.Add(items.Count);

			int globalBoneIndex = 0;
			DamageEntry pb = null;
			var headerCount = boneTypeHeaders.Count;
			writer.Write((byte) headerCount);
			for (int i = 0; i < headerCount; ++i)
			{
				writer.Write(boneTypeHeaders[i]);
				ushort sectionBoneCount =(ushort) (boneTypeTreshholds[i + 1] - boneTypeTreshholds[i]);
				writer.Write(sectionBoneCount);

				for (int sectionBoneIndex = 0; sectionBoneIndex < sectionBoneCount; ++sectionBoneIndex)
				{
					pb = items[globalBoneIndex++];
					
					writer.Write(pb.gridLocation.x);
					writer.Write(pb.gridLocation.y);
					writer.Write(pb.gridLocation.z);

					// Damage takes the low 15 bits and bit 15 marks splash, so damage 100 with
					// splash is written as 0x8064. Only damage from 0 to 32767 round-trips
					// unchanged.
					ushort data = (ushort) pb.damage;

					if (pb.isSplash)
						data |= 0x8000;
					writer.Write(data);
				}
			}

			writer.Write(GetServerTime());
			return ms.ToArray();
		}
	}

	public override void Deserialize(byte[] stream)
	{
		MemoryStream ms = new MemoryStream(stream);
		using (var reader = new BinaryReader(ms))
		{
			PlayerId = reader.ReadByte();
			Orientation.x = reader.ReadByte();
			Orientation.y = reader.ReadByte();
			Orientation.z = reader.ReadByte();
			Position.x = DataCompressor.DecompressFloat(reader.ReadInt16(), DataCompressor.CompressionType.MachinePosition);
			Position.y = DataCompressor.DecompressFloat(reader.ReadInt16(), DataCompressor.CompressionType.MachinePosition);
			Position.z = DataCompressor.DecompressFloat(reader.ReadInt16(), DataCompressor.CompressionType.MachinePosition);

			// Each run header gives the targetId copied into every entry of that run, followed by
			// the run's entry count.
			byte headerCount = reader.ReadByte();
			for (int i = 0; i < headerCount; i++)
			{

				int boneType = reader.ReadByte();
				ushort sectionBoneCount = reader.ReadUInt16();

				for (int sectionBoneIndex = 0; sectionBoneIndex < sectionBoneCount; sectionBoneIndex++)
				{
					var pb = new DamageEntry();
					pb.targetId = boneType;
					pb.gridLocation.x = reader.ReadByte();
					pb.gridLocation.y = reader.ReadByte();
					pb.gridLocation.z = reader.ReadByte();

					ushort data = reader.ReadUInt16();
					// Splits the packed value again: 0x8064 yields damage 100 and isSplash true.
					pb.damage = data & 0x7FFF;
					pb.isSplash = ((data >> 15) & 1u) != 0;

					items.Add(pb);
				}
			}
			SetTimeStamp(reader.ReadSingle());
		}
	}
}
