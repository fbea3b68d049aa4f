using System.Collections.Generic;

/// <summary>
/// An ordered set of cards. Hand-history text: the cards one after another, spaces or commas allowed
/// between them ("Ah Kd 5c", "AhKd5c").
/// </summary>
public class CardSet : List<Card>
{
    public CardSet()
    {
    }

    public CardSet(Card card) : this(card, 1)
    {
    }

    public CardSet(Card card, int count)
    {
        for (int i = 0; i < count; i++)
            Add(new Card(card.Rank, card.Suit));
    }

    public CardSet(string text)
    {
        if (text == null) return;
        int i = 0;
        while (i < text.Length)
        {
            char c = text[i];
            if (char.IsWhiteSpace(c) || c == ',')
            {
                i++;
                continue;
            }
            if (c == '1' && i + 2 < text.Length && text[i + 1] == '0')
            {
                c = 'T';
                i++;
            }
            if (i + 1 >= text.Length)
                throw new System.FormatException("Card without a suit: " + text);
            Add(Card.Parse(c, text[i + 1]));
            i += 2;
        }
    }

    public CardSet Clone()
    {
        CardSet clone = new CardSet();
        clone.AddRange(this);
        return clone;
    }
}
