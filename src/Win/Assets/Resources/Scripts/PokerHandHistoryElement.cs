/*
 * Stores one history line as a 64-bit ID, an unsigned 64-bit Time and a text string, written and
 * read in that order.
 */
using System.IO;

public class PokerHandHistoryElement : NetStructure
{
	public long ID;
	public ulong Time;
	public string Text;

	public override void Serialize(BinaryWriter writer)
	{
		writer.Write(ID);
		writer.Write(Time);
		writer.WriteUTFString(Text);
	}

	public override void Deserialize(BinaryReader reader)
	{
		ID = reader.ReadInt64();
		Time = reader.ReadUInt64();
		Text = reader.ReadUTFString();
	}
}
