/*
 * Card helpers used for hand display: they enumerate k-card combinations, classify a hand of up to
 * five cards, and describe it in words. CalculateWinCards returns the cards sorted in comparing
 * order. GetHandRankCardMessage relies on that order to find the ranks it names at fixed
 * positions.
 */
using System.Collections.Generic;
using System.Linq;

public static class CardUtilities
{
    /// <summary>
    /// Both name arrays are indexed by RankType from TWO (0) to ACE (12). The face-down X has no
    /// entry.
    /// </summary>
    private static readonly string[] RankNames =
    {
        "Two", "Three", "Four", "Five", "Six", "Seven", "Eight", "Nine", "Ten", "Jack", "Queen", "King", "Ace"
    };

    private static readonly string[] RankPluralNames =
    {
        "Twos", "Threes", "Fours", "Fives", "Sixes", "Sevens", "Eights", "Nines", "Tens", "Jacks", "Queens", "Kings", "Aces"
    };

    /// <summary>All k-card subsets of cards[start..], each in the order of the set.</summary>
    public static List<CardSet> Combinations(CardSet cards, int start, int k)
    {
        List<CardSet> result = new List<CardSet>();
        // Choosing zero cards gives exactly one empty set. The recursion builds on this case.
        if (k == 0)
        {
            result.Add(new CardSet());
            return result;
        }
        // The loop stops where k cards can still be taken. For 5 cards and k = 3, i runs from 0 to
        // 2, which yields 10 subsets.
        for (int i = start; i <= cards.Count - k; i++)
        {
            foreach (CardSet rest in Combinations(cards, i + 1, k - 1))
            {
                // Each chosen card is put in front of subsets drawn from later cards, so every
                // subset keeps the input order.
                rest.Insert(0, cards[i]);
                result.Add(rest);
            }
        }
        return result;
    }

    /// <summary>
    /// Ranks a hand of up to five cards. HandRankCards come in comparing order: the biggest group first
    /// (quads, trips, pairs; higher rank first among equal groups), then kickers high to low; a five-high
    /// straight puts its ace last.
    /// </summary>
    public static HandRank CalculateWinCards(CardSet cards)
    {
        // Cards are sorted by group size, then by rank. For example, K 5 K 5 5 becomes 5 5 5 K K.
        List<Card> ordered = cards
            .GroupBy(c => c.Rank)
            .OrderByDescending(g => g.Count())
            .ThenByDescending(g => g.Key)
            .SelectMany(g => g)
            .ToList();
        // Group sizes from largest down, such as [3, 2] for a full house. The hand needs at least
        // one card, because groups[0] is read below.
        List<int> groups = cards.GroupBy(c => c.Rank).Select(g => g.Count()).OrderByDescending(n => n).ToList();

        // Straights and flushes are only possible with exactly five cards. Five groups means no
        // rank repeats.
        bool five = cards.Count == 5 && groups.Count == 5;
        bool flush = cards.Count == 5 && cards.All(c => c.Suit == cards[0].Suit);
        // With five distinct ranks in descending order, a gap of 4 from highest to lowest means a
        // straight, for example 9 down to 5.
        bool straight = five && ordered[0].Rank - ordered[4].Rank == 4;
        // A wheel: A 5 4 3 2 is sorted as A,5,4,3,2. Moving the ace last gives 5,4,3,2,A, so it
        // ranks as five-high and is never royal.
        if (five && ordered[0].Rank == Card.RankType.ACE && ordered[1].Rank == Card.RankType.FIVE)
        {
            straight = true;
            ordered.Add(ordered[0]);
            ordered.RemoveAt(0);
        }

        HandRankType type;
        if (straight && flush)
            type = ordered[0].Rank == Card.RankType.ACE ? HandRankType.ROYAL_STRAIGHT_FLUSH : HandRankType.STRAIGHT_FLUSH;
        else if (groups[0] == 4)
            type = HandRankType.FOUR_OF_A_KIND;
        else if (groups[0] == 3 && groups.Count > 1 && groups[1] == 2)
            type = HandRankType.FULL_HOUSE;
        else if (flush)
            type = HandRankType.FLUSH;
        else if (straight)
            type = HandRankType.STRAIGHT;
        else if (groups[0] == 3)
            type = HandRankType.THREE_OF_A_KIND;
        else if (groups[0] == 2 && groups.Count > 1 && groups[1] == 2)
            type = HandRankType.TWO_PAIRS;
        else if (groups[0] == 2)
            type = HandRankType.ONE_PAIR;
        else
            type = HandRankType.HIGH_CARD;

        return new HandRank { HandRankType = type, HandRankCards = ordered };
    }

    /// <summary>The hand's class and deciding ranks in words, e.g. "Full house, Kings full of Fives".</summary>
    public static string GetHandRankCardMessage(CardSet cards)
    {
        HandRank rank = CalculateWinCards(cards);
        List<Card> c = rank.HandRankCards;
        switch (rank.HandRankType)
        {
            case HandRankType.ROYAL_STRAIGHT_FLUSH:
                return "Royal flush";
            case HandRankType.STRAIGHT_FLUSH:
                return "Straight flush, " + RankNames[(int)c[0].Rank] + " high";
            case HandRankType.FOUR_OF_A_KIND:
                return "Four of a kind, " + RankPluralNames[(int)c[0].Rank];
            case HandRankType.FULL_HOUSE:
                // In a full house the trips fill the first three positions, so the pair's rank is
                // read at the fourth.
                return "Full house, " + RankPluralNames[(int)c[0].Rank] + " full of " + RankPluralNames[(int)c[3].Rank];
            case HandRankType.FLUSH:
                return "Flush, " + RankNames[(int)c[0].Rank] + " high";
            case HandRankType.STRAIGHT:
                return "Straight, " + RankNames[(int)c[0].Rank] + " high";
            case HandRankType.THREE_OF_A_KIND:
                return "Three of a kind, " + RankPluralNames[(int)c[0].Rank];
            case HandRankType.TWO_PAIRS:
                // The higher pair comes first, so the second pair starts at the third card.
                return "Two pairs, " + RankPluralNames[(int)c[0].Rank] + " and " + RankPluralNames[(int)c[2].Rank];
            case HandRankType.ONE_PAIR:
                return "Pair of " + RankPluralNames[(int)c[0].Rank];
            default:
                return "High card, " + RankNames[(int)c[0].Rank];
        }
    }
}
