/*
 * Writes a poker query after any base data, and defines no reading here.
 */
using System;
using System.IO;

public class PokerQuery : NetStructure
{
	public PokerQueryType QueryType;
	public int Step;
	public PokerAnswerCategory AnswerCategory;
	public long MoneyCount;
	public BitArray32 Flags = new BitArray32();

	public override void Serialize(BinaryWriter writer)
	{
		base.Serialize(writer);
		writer.Write(Step);
		// In the stream, AnswerCategory comes before QueryType, against their declaration order;
		// both enums are sent as 32-bit integers.
		writer.Write((int)AnswerCategory);
		writer.Write((int)QueryType);
		writer.Write(MoneyCount);
		writer.Write(Flags);
	}
}
