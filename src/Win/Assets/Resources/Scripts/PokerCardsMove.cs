/*
 * Reads the seats taking part in a card move, then each of those seats' cards and extra cards, and
 * finally the community card lines. A seat's card data is present in the stream only when its bit
 * in Players is set.
 */
using System.IO;
using UnityEngine;

public class PokerCardsMove : NetStructure
{
	public int Step;
	public int StartPosition = 10;

	public BitArray32 Players = new BitArray32();
	public CardsLine32[] PlayersCards = new CardsLine32[10];
	public CardsLine32[] PlayersCardsExtra = new CardsLine32[10];
	public CardsLine32 CommunityCards = new CardsLine32();
	public CardsLine32 CommunityCardsExtra = new CardsLine32();

	public override void Deserialize(BinaryReader reader)
	{
		// Card lines are recreated on each call, so seats whose bit is clear end up with new,
		// unread objects.
		for (int i = 0; i < PlayersCards.Length; i++)
		{
			PlayersCards[i] = new CardsLine32();
			PlayersCardsExtra[i] = new CardsLine32();
		}

		Step = reader.ReadInt32();
		StartPosition = reader.ReadInt32();
		Players.Deserialize(reader);
		// One 32-bit value after the seat mask is read and discarded, which keeps the stream
		// aligned with the card data that follows.
		reader.ReadInt32();

		for (int i = 0; i < 10; i++)
		{
			if (Players[i])
			{
				PlayersCards[i].Deserialize(reader);
				PlayersCardsExtra[i].Deserialize(reader);
			}
		}

		CommunityCards.Deserialize(reader);
		CommunityCardsExtra.Deserialize(reader);
	}
}
