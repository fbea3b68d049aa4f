/*
 * Wraps a 32-bit flag word that is written and read as one uint32; bit 0 is the lowest bit of
 * Value.
 */
using System.IO;

// Wire: uint32 little-endian, bit i = (value >> i) & 1.
public class BitArray32 : NetStructure
{
	public const int Size = 32;

	public uint Value;

	public bool this[int index]
	{
		get { return ((Value >> index) & 1) != 0; }
		set { Value = value ? Value | (1u << index) : Value & ~(1u << index); }
	}

	public bool[] Bits
	{
		get
		{
			// Copies the flags into a new array on each read, so changing that array leaves Value
			// unchanged.
			var bits = new bool[Size];
			for (int i = 0; i < Size; i++)
			{
				bits[i] = this[i];
			}
			return bits;
		}
	}

	public int GetSetBitCount()
	{
		int count = 0;
		// The shift is on an unsigned value, so the loop ends once every set bit has been counted.
		// Example: 0b1011 gives 3.
		for (uint v = Value; v != 0; v >>= 1)
		{
			count += (int)(v & 1);
		}
		return count;
	}

	public override void Serialize(BinaryWriter writer)
	{
		writer.Write(Value);
	}

	public override void Deserialize(BinaryReader reader)
	{
		Value = reader.ReadUInt32();
	}
}
