/*
 * Holds tournament stack statistics plus one player's ID and standing. They are read as four
 * unsigned 64-bit values and then two 32-bit ints, 40 bytes in all.
 */
using System.IO;

public class TournamentPokerStandings : NetStructure
{
	public ulong MinStack;

	public ulong MaxStack;

	public ulong AverageStack;

	public ulong MedianStack;

	public int PlayerID;

	public int CurrentStanding;

	public TournamentPokerStandings()
	{
	}

	public override void Deserialize(BinaryReader reader)
	{
		MinStack = reader.ReadUInt64();
		MaxStack = reader.ReadUInt64();
		AverageStack = reader.ReadUInt64();
		MedianStack = reader.ReadUInt64();
		PlayerID = reader.ReadInt32();
		CurrentStanding = reader.ReadInt32();
	}
}
