using System.IO;

// Wire: one byte, bit i = (value >> i) & 1.
public class BitArray8 : NetStructure
{
	public byte Value;

	public bool this[int index]
	{
		get { return ((Value >> index) & 1) != 0; }
		set { Value = (byte)(value ? Value | (1 << index) : Value & ~(1 << index)); }
	}

	public override void Deserialize(BinaryReader reader)
	{
		Value = reader.ReadByte();
	}
}
