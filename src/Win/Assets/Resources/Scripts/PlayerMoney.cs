/*
 * Converts a player's balance and won and lost totals to and from the stream as three consecutive
 * 64-bit integers, in the same order both ways.
 */
using System.IO;

public class PlayerMoney : NetStructure
{
	public long Money;
	public long MoneyWon;
	public long MoneyLost;
	public int TaxPaid;

	public override void Serialize(BinaryWriter writer)
	{
		writer.Write(Money);
		writer.Write(MoneyWon);
		writer.Write(MoneyLost);
	}

	public override void Deserialize(BinaryReader reader)
	{
		Money = reader.ReadInt64();
		MoneyWon = reader.ReadInt64();
		MoneyLost = reader.ReadInt64();
	}
}
