using System.IO;

// Wire: four uint32 little-endian, lowest word first; bit i is bit (i % 32) of word i / 32.
public class BitArray128 : NetStructure
{
	public uint[] Words = new uint[4];

	public bool this[int index]
	{
		get { return ((Words[index / 32] >> (index % 32)) & 1) != 0; }
		set
		{
			uint mask = 1u << (index % 32);
			Words[index / 32] = value ? Words[index / 32] | mask : Words[index / 32] & ~mask;
		}
	}

	public override void Deserialize(BinaryReader reader)
	{
		for (int i = 0; i < Words.Length; i++)
		{
			Words[i] = reader.ReadUInt32();
		}
	}
}
