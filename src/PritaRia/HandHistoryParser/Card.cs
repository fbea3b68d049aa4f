using System;

/// <summary>
/// A playing card. Server id: 0..51 = suit * 13 + rank (rank 0 = two … 12 = ace; suits clubs, diamonds,
/// hearts, spades); any other id is the face-down card (X, X).
/// Hand-history text: rank "23456789TJQKA" (or "10") then suit "cdhs", e.g. "Ah"; "XX" is face-down.
/// </summary>
public class Card
{
    public enum RankType { TWO, THREE, FOUR, FIVE, SIX, SEVEN, EIGHT, NINE, TEN, JACK, QUEEN, KING, ACE, X }

    public enum SuitType { CLUBS, DIAMONDS, HEARTS, SPADES, X }

    private const string RANKS = "23456789TJQKAX";
    private const string SUITS = "cdhsX";

    public RankType Rank;
    public SuitType Suit;
    public bool Selected;

    public Card(int id)
    {
        bool faceUp = id >= 0 && id < 52;
        Rank = faceUp ? (RankType)(id % 13) : RankType.X;
        Suit = faceUp ? (SuitType)(id / 13) : SuitType.X;
    }

    public Card(RankType rank, SuitType suit)
    {
        Rank = rank;
        Suit = suit;
    }

    public static Card Parse(char rank, char suit)
    {
        int r = RANKS.IndexOf(char.ToUpperInvariant(rank));
        int s = SUITS.ToLowerInvariant().IndexOf(char.ToLowerInvariant(suit));
        if (r < 0 || s < 0)
            throw new FormatException("Not a card: " + rank + suit);
        return new Card((RankType)r, (SuitType)s);
    }

    public override bool Equals(object obj)
    {
        Card other = obj as Card;
        return other != null && other.Rank == Rank && other.Suit == Suit;
    }

    public override int GetHashCode()
    {
        return (int)Suit * 16 + (int)Rank;
    }

    public override string ToString()
    {
        return RANKS[(int)Rank].ToString() + SUITS[(int)Suit];
    }
}
