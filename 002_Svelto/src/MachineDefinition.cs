/*
 * Holds a robot's listing details and cube payload, and writes them to or reads them from a fixed
 * binary layout. With the first constructor, GetId asks the connection manager for the current
 * user id. The other two constructors use _userIdUnparsed, which only _FromBytes fills. Serialize
 * and _FromBytes must keep the same field order and widths, or bytes written by one will be
 * misread by the other.
 */
using System.IO;

internal sealed class MachineDefinition
{
	public string name;
	public string description;
	public uint level;
	public uint rank;
	public float weight;
	public int slotIndex;
	public int slotCount;
	public WeaponCategory weaponCategory;
	public uint weaponLevel;
	public RobotClass robotClass;
	public byte[] payload;
	string _userIdUnparsed;
	bool _isServerStats;

	public MachineDefinition(string name, string description, uint level, uint rank, float weight)
	{
		this.name = name;
		this.description = description;
		this.level = level;
		this.rank = rank;
		this.weight = weight;
		slotIndex = 0;
		_isServerStats = true;
	}

	public MachineDefinition(string name, WeaponCategory weaponCategory, uint weaponLevel, RobotClass robotClass)
	{
		this.name = name;
		this.weaponCategory = weaponCategory;
		this.weaponLevel = weaponLevel;
		this.robotClass = robotClass;
		_isServerStats = false;
	}

	public MachineDefinition(byte[] cubeData)
	{
		_isServerStats = false;
		_FromBytes(cubeData);
	}

	public string GetId()
	{
		if (_isServerStats)
		{
			return ConnectionManager.GetInstance().GetUserId();
		}
		else
		{
			return _userIdUnparsed;
		}
	}

	public byte[] Serialize()
	{
		using (MemoryStream stream = new MemoryStream())
		{
			using (BinaryWriter writer = new BinaryWriter(stream))
			{
				// BinaryWriter writes each string with a length prefix, which ReadString consumes
				// when reading it back.
				writer.Write(GetId());
				writer.Write(name);
				writer.Write(description);
				// Casting to byte keeps only the low 8 bits, so a level of 300 is written and read
				// back as 44.
				writer.Write((byte) level);
				writer.Write((byte) rank);
				writer.Write(weight);
				writer.Write((byte) slotIndex);
				writer.Write((byte) slotCount);
				writer.Write((byte) weaponCategory);
				writer.Write((byte) weaponLevel);
				writer.Write((byte) robotClass);
				// The payload is written as a 4-byte length followed by the raw bytes. _FromBytes
				// reads that length back, and ReadBytes returns fewer bytes if the data ends
				// early.
				writer.Write(payload.Length);
				writer.Write(payload);
				return stream.ToArray();
			}
		}
	}

	void _FromBytes(byte[] bytes)
	{
		using (MemoryStream stream = new MemoryStream(bytes))
		{
			using (BinaryReader reader = new BinaryReader(stream))
			{
				_userIdUnparsed = reader.ReadString();
				name = reader.ReadString();
				description = reader.ReadString();
				level = reader.ReadByte();
				rank = reader.ReadByte();
				weight = reader.ReadSingle();
				slotIndex = reader.ReadByte();
				slotCount = reader.ReadByte();
				weaponCategory = (WeaponCategory) reader.ReadByte();
				weaponLevel = reader.ReadByte();
				robotClass = (RobotClass) reader.ReadByte();
				int count;
				count = reader.ReadInt32();
				payload = reader.ReadBytes(count);
			}
		}
	}

}
