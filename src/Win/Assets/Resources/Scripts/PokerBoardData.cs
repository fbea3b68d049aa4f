/*
 * Reads a poker table snapshot for up to ten seats: community cards, an all-in flag, per-seat
 * cards, stacks and bets, then the pot, rake and the options open to the acting seat. Only as many
 * seats as the stream's count are read. Seats at or above that count keep their earlier numeric
 * values, but their card lines are still replaced. This class defines reading only.
 */
using System.IO;

public class PokerBoardData : NetStructure
{
	public CardsLine32[] PlayerCards = new CardsLine32[10];
	public CardsLine32 CommunityCards = new CardsLine32();
	public bool IsShowdownAllin;
	public float[] ShowdownOdds = new float[10];
	public long[] SlotMoney = new long[10];
	public long[] BetsHand = new long[10];
	public long[,] BetsStreetStacks = new long[10, 4];
	public long[] PotHand = new long[10];
	public long PotDead;
	public long Rake;
	public BitArray32 ActionsPossible = new BitArray32();
	public long CallCost;
	public long RaiseTo;
	public long RaiseToMax;
	public BitArray32 QueryReason = new BitArray32();
	public long QueryCount;
	public int MinCardsToDrop;
	public int MaxCardsToDrop;
	public PokerAnswerCategory AnswerCategory;
	public int[] LastAnswer = new int[10];
	public long[] BetsLast = new long[10];
	public int Dealer;
	public int Step;
	
	public override void Deserialize(BinaryReader reader)
	{
		// Every seat's card line is replaced with a new object before reading, so seats beyond
		// count end up with fresh lines rather than a previous hand's cards.
		for(int i = 0; i < 10; i++)
			PlayerCards[i] = new CardsLine32();
		
		CommunityCards.Deserialize(reader);
		// The flag takes one byte, and any non-zero value counts as true.
		IsShowdownAllin = reader.ReadByte() != 0;
		int count = reader.ReadInt32();
		// The count is checked against the 10-slot arrays before the loop. For example, 11 would
		// index past the end, so it throws InvalidDataException instead, while 0 reads no seat
		// data at all.
		if (count < 0 || count > PlayerCards.Length)
			throw new InvalidDataException("Invalid player slot count: " + count);
		for (int i = 0; i < count; i++)
		{
			ShowdownOdds[i] = reader.ReadSingle();
			PlayerCards[i].Deserialize(reader);
			SlotMoney[i] = reader.ReadInt64();
			BetsHand[i] = reader.ReadInt64();
			PotHand[i] = reader.ReadInt64();

			// Each seat has four values, stored in the second dimension of BetsStreetStacks.
			for (var j = 0; j < 4; j++)
			{
				BetsStreetStacks[i, j] = reader.ReadInt64();
			}
			LastAnswer[i] = reader.ReadInt32();
			BetsLast[i] = reader.ReadInt64();
		}

		PotDead = reader.ReadInt64();
		Rake = reader.ReadInt64();
		ActionsPossible.Deserialize(reader);
		CallCost = reader.ReadInt64();
		RaiseTo = reader.ReadInt64();
		RaiseToMax = reader.ReadInt64();
		QueryReason.Deserialize(reader);
		QueryCount = reader.ReadInt64();
		MinCardsToDrop = reader.ReadInt32();
		MaxCardsToDrop = reader.ReadInt32();
		// The integer is cast straight to the enum, so a value that matches no named member is
		// kept as it is.
		AnswerCategory = (PokerAnswerCategory)reader.ReadInt32();
		Dealer = reader.ReadInt32();
		Step = reader.ReadInt32();
	}
}
