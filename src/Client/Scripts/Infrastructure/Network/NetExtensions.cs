using System.IO;
using System.Text;

// Strings on the wire: UTF string = uint16 byte count + UTF-8 bytes (null is written as "");
// big UTF string = int32 byte count + UTF-8 bytes. Integers are little-endian.
public static class NetExtensions
{
	public static int ReadInt(this byte[] bytes, int offset)
	{
		return bytes[offset] | bytes[offset + 1] << 8 | bytes[offset + 2] << 16 | bytes[offset + 3] << 24;
	}

	public static string ReadUTFString(this BinaryReader reader)
	{
		int length = reader.ReadUInt16();
		return Encoding.UTF8.GetString(reader.ReadBytes(length));
	}

	public static string ReadUTFBigString(this BinaryReader reader)
	{
		int length = reader.ReadInt32();
		return Encoding.UTF8.GetString(reader.ReadBytes(length));
	}

	public static void WriteUTFString(this BinaryWriter writer, string text)
	{
		var bytes = Encoding.UTF8.GetBytes(text ?? string.Empty);
		writer.Write((ushort)bytes.Length);
		writer.Write(bytes);
	}

	public static BitArray8 ReadBitArray8(this BinaryReader reader)
	{
		var bits = new BitArray8();
		bits.Deserialize(reader);
		return bits;
	}

	public static BitArray32 ReadBitArray32(this BinaryReader reader)
	{
		var bits = new BitArray32();
		bits.Deserialize(reader);
		return bits;
	}

	public static void Write(this BinaryWriter writer, BitArray32 bits)
	{
		(bits ?? new BitArray32()).Serialize(writer);
	}
}
