/*
 * Reads a jackpot result: the hand ID, game numbers and table stakes, then a count-prefixed list
 * of winners. Each winner has mini player info, a cards string, an amount and a paid flag. Both
 * this class and the nested winner call the base Deserialize first, so any base data comes before
 * their own fields. Winners is appended to, not cleared.
 */
using System.Collections.Generic;
using System.IO;

public class PokerJackpotWinners : NetStructure
{
	public ulong HandId;
	public int GameNumber;
	public int RealGameNumber;
	public int TableStakes;
	public List<PokerJackpotWinner> Winners = new List<PokerJackpotWinner>();

	public override void Deserialize(BinaryReader reader)
	{
		base.Deserialize(reader);
		this.HandId = reader.ReadUInt64();
		this.GameNumber = reader.ReadInt32();
		this.RealGameNumber = reader.ReadInt32();
		this.TableStakes = reader.ReadInt32();
		// A zero or negative length leaves the loop unrun, so no winners are added.
		int length = reader.ReadInt32();

		for (int i = 0; i < length; i++)
		{
			PokerJackpotWinner winner = new PokerJackpotWinner();
			winner.Deserialize(reader);
			this.Winners.Add(winner);
		}
	}

	public class PokerJackpotWinner : NetStructure
	{
		public PlayerInfoMini Info;
		public string Cards;
		public long Amount;
		public bool Paid;

		public override void Deserialize(BinaryReader reader)
		{
			base.Deserialize(reader);
			this.Info = new PlayerInfoMini();
			this.Info.Deserialize(reader);
			this.Cards = reader.ReadUTFString();
			this.Amount = reader.ReadInt64();
			// ReadBoolean consumes one byte, and a non-zero byte reads as true.
			this.Paid = reader.ReadBoolean();
		}
	}
}
