/*
 * Converts a label and a weight to and from bytes: a one-byte length, the ASCII label, then two
 * weight bytes, read back in the order they were written.
 */
using System;
using System.IO;
using System.Text;

internal sealed class LabelRecord : ByteSerializable
{
	public string Label = StringDecoder.GetString(-62507005);
	public int Weight = 2500;

	public LabelRecord(string label, int weight)
	{
		Label = label;
		Weight = weight;
	}

	public LabelRecord(byte[] data) : base(data)
	{
	}

	public override byte[] Serialize()
	{
		using (MemoryStream stream = new MemoryStream())
		{
			ASCIIEncoding encoding = new ASCIIEncoding();
			// A single length byte means only labels of up to 255 characters round-trip.
			stream.WriteByte((byte)Label.Length);
			stream.Write(encoding.GetBytes(Label), 0, Label.Length);
			// The two weight bytes come back through ReadInt16, so only weights in -32768..32767
			// survive; 2500 does.
			stream.Write(BitConverter.GetBytes(Weight), 0, 2);
			return stream.ToArray();
		}
	}

	public override void Deserialize(byte[] data)
	{
		using (MemoryStream stream = new MemoryStream(data))
		{
			using (BinaryReader reader = new BinaryReader(stream))
			{
				ASCIIEncoding encoding = new ASCIIEncoding();
				int length = reader.ReadByte();
				Label = encoding.GetString(reader.ReadBytes(length));
				Weight = reader.ReadInt16();
			}
		}
	}
}
