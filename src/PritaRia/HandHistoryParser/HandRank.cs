/*
 * Orders hands by type first, then by card ranks in list order, where the first differing rank
 * decides. Same type with [K,Q] versus [K,J] returns 1.
 */
using System.Collections.Generic;


public class HandRank
{
	public HandRankType HandRankType = HandRankType.HIGH_CARD;
	public List<Card> HandRankCards = new List<Card>();

	public int CompareTo(HandRank other)
	{
		if (HandRankType > other.HandRankType) return 1;
		if (HandRankType < other.HandRankType) return -1;
		for (int i = 0; i < HandRankCards.Count; i++)
		{
			if (HandRankCards[i].Rank > other.HandRankCards[i].Rank) return 1;
			if (HandRankCards[i].Rank < other.HandRankCards[i].Rank) return -1;
		}
		return 0;
	}
}
