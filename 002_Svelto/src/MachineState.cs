/*
 * A snapshot of a machine's timestamp, position and rigidbody physics, written in a fixed binary
 * layout for network transfer. Serialize writes two timing values and the timestamp, then five
 * three-component records packed by DataCompressor: position, the world offset point, rotation,
 * velocity and angular velocity. Deserialize reads the same order, discards the timing values and
 * stores the offset point as Physics.position, so localOffset is not restored. The static timer
 * baselines are shared by all instances, so each written interval is measured from the previous
 * Serialize or ResetTimers call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

internal sealed class MachineState
{
	public MachineState(List<ChunkPart> parts, Vector3 offset, Vector3 position, float timestamp)
	{
		this.Timestamp = timestamp;
		// Only the first part's rigidbody is sampled, so parts must contain at least one entry.
		this.Physics = new MovementSnapshot.PhysicsState(parts[0].rigidbody);
		this.Position = position;
		this.localOffset = offset;
	}

	public MachineState(byte[] data)
	{
		this.Deserialize(data);
	}

	public static int GetVersion()
	{
		return 46;
	}

	public byte[] Serialize()
	{
		MemoryStream memoryStream = new MemoryStream();
		byte[] result;
		using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream))
		{
			MachineState.WriteRealTime(binaryWriter);
			binaryWriter.Write(this.Timestamp);
			DataCompressor.V3Compressed v3Compressed = DataCompressor.CompressVector3(this.Position, DataCompressor.CompressionType.MachinePosition);
			binaryWriter.Write(v3Compressed.x);
			binaryWriter.Write(v3Compressed.y);
			binaryWriter.Write(v3Compressed.z);
			// Rotates the local offset by the physics rotation and adds the physics position:
			// offset (0,0,1) with identity rotation at (2,0,0) gives (2,0,1).
			DataCompressor.V3Compressed v3Compressed2 = DataCompressor.CompressVector3(this.Physics.rotation * this.localOffset + this.Physics.position, DataCompressor.CompressionType.MachinePosition);
			binaryWriter.Write(v3Compressed2.x);
			binaryWriter.Write(v3Compressed2.y);
			binaryWriter.Write(v3Compressed2.z);
			DataCompressor.Q3Compressed q3Compressed = DataCompressor.CompressQuaternion(this.Physics.rotation, DataCompressor.CompressionType.MachineRotation);
			binaryWriter.Write(q3Compressed.x);
			binaryWriter.Write(q3Compressed.y);
			binaryWriter.Write(q3Compressed.z);
			// Velocity and angular velocity are packed with the MachinePosition compression type,
			// as positions are.
			DataCompressor.V3Compressed v3Compressed3 = DataCompressor.CompressVector3(this.Physics.velocity, DataCompressor.CompressionType.MachinePosition);
			binaryWriter.Write(v3Compressed3.x);
			binaryWriter.Write(v3Compressed3.y);
			binaryWriter.Write(v3Compressed3.z);
			DataCompressor.V3Compressed v3Compressed4 = DataCompressor.CompressVector3(this.Physics.angularVelocity, DataCompressor.CompressionType.MachinePosition);
			binaryWriter.Write(v3Compressed4.x);
			binaryWriter.Write(v3Compressed4.y);
			binaryWriter.Write(v3Compressed4.z);
			result = memoryStream.ToArray();
		}
		return result;
	}

	public void Deserialize(byte[] data)
	{
		using (MemoryStream memoryStream = new MemoryStream(data))
		{
			using (BinaryReader binaryReader = new BinaryReader(memoryStream))
			{
				// Skips the two timing values written by WriteRealTime, so the following reads
				// line up with Serialize.
				this.ReadRealTime(binaryReader);
				this.Timestamp = binaryReader.ReadSingle();
				DataCompressor.V3Compressed v3Compressed = default(DataCompressor.V3Compressed);
				// Components are read as Int16 in the same x, y, z order that Serialize wrote
				// them.
				v3Compressed.x = binaryReader.ReadInt16();
				v3Compressed.y = binaryReader.ReadInt16();
				v3Compressed.z = binaryReader.ReadInt16();
				this.Position = DataCompressor.DecompressVector3(v3Compressed, DataCompressor.CompressionType.MachinePosition);
				this.Physics = new MovementSnapshot.PhysicsState();
				DataCompressor.V3Compressed v3Compressed2 = default(DataCompressor.V3Compressed);
				v3Compressed2.x = binaryReader.ReadInt16();
				v3Compressed2.y = binaryReader.ReadInt16();
				v3Compressed2.z = binaryReader.ReadInt16();
				this.Physics.position = DataCompressor.DecompressVector3(v3Compressed2, DataCompressor.CompressionType.MachinePosition);
				DataCompressor.Q3Compressed q3Compressed = default(DataCompressor.Q3Compressed);
				q3Compressed.x = binaryReader.ReadInt16();
				q3Compressed.y = binaryReader.ReadInt16();
				q3Compressed.z = binaryReader.ReadInt16();
				this.Physics.rotation = DataCompressor.DecompressQuaternion(q3Compressed, DataCompressor.CompressionType.MachineRotation);
				// The first compressed holder is reused for velocity.
				v3Compressed = default(DataCompressor.V3Compressed);
				v3Compressed.x = binaryReader.ReadInt16();
				v3Compressed.y = binaryReader.ReadInt16();
				v3Compressed.z = binaryReader.ReadInt16();
				this.Physics.velocity = DataCompressor.DecompressVector3(v3Compressed, DataCompressor.CompressionType.MachinePosition);
				DataCompressor.V3Compressed v3Compressed3 = default(DataCompressor.V3Compressed);
				v3Compressed3.x = binaryReader.ReadInt16();
				v3Compressed3.y = binaryReader.ReadInt16();
				v3Compressed3.z = binaryReader.ReadInt16();
				this.Physics.angularVelocity = DataCompressor.DecompressVector3(v3Compressed3, DataCompressor.CompressionType.MachinePosition);
			}
		}
	}

	private void ReadRealTime(BinaryReader reader)
	{
		// Values are read only to advance the stream; the float-then-double order matches
		// WriteRealTime.
		reader.ReadSingle();
		reader.ReadDouble();
	}

	internal static void ResetTimers()
	{
		// Resets both baselines, so the next Serialize reports the time elapsed since this call.
		MachineState.prevSerializedUnityRealTime = Time.realtimeSinceStartup;
		MachineState.prevSerializedDateTimeNow = DateTime.Now;
	}

	private static void WriteRealTime(BinaryWriter writer)
	{
		// Writes Unity realtime elapsed as a float and wall-clock elapsed as double seconds:
		// writes at realtime 10.00 and 10.05 give 0.05.
		writer.Write(Time.realtimeSinceStartup - MachineState.prevSerializedUnityRealTime);
		writer.Write((DateTime.Now - MachineState.prevSerializedDateTimeNow).TotalSeconds);
		// Baselines move forward after each write, so consecutive snapshots carry the interval
		// between them.
		MachineState.prevSerializedUnityRealTime = Time.realtimeSinceStartup;
		MachineState.prevSerializedDateTimeNow = DateTime.Now;
	}

	public float Timestamp;

	public MovementSnapshot.PhysicsState Physics;

	public Vector3 Position;

	private Vector3 localOffset;

	/// <summary>
	/// Static initializers set the baselines when the class is first loaded.
	/// </summary>
	private static float prevSerializedUnityRealTime = Time.realtimeSinceStartup;

	private static DateTime prevSerializedDateTimeNow = DateTime.Now;
}
