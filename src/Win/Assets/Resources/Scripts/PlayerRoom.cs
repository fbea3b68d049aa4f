/*
 * Writes and reads the 32-bit flag set followed by WaitOrder, in that same order both ways.
 */
using System;
using System.IO;

public class PlayerRoom : NetStructure
{
	public const int EPF_WATCHER = 1;

	public DateTime Connection;

	public int WaitOrder;

	public BitArray32 Flags;

	public override void Serialize(BinaryWriter writer)
	{
		writer.Write(this.Flags);
		writer.Write(this.WaitOrder);
	}

	public override void Deserialize(BinaryReader reader)
	{
		this.Flags = reader.ReadBitArray32();
		this.WaitOrder = reader.ReadInt32();
	}
}
