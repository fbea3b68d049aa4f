/*
 * Reads the full jackpot-winners layout first, then one extra 32-bit loser count placed after it.
 */
using System.IO;

public class PokerBadBeatJackpotWinners : PokerJackpotWinners
{
	public int HandLosersCount;

	public override void Deserialize(BinaryReader reader)
	{
		base.Deserialize(reader);
		this.HandLosersCount = reader.ReadInt32();
	}
}
