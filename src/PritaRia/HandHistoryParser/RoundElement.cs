/*
 * Parses a betting round entry. The name picks the round type, and the cards attribute becomes a
 * CardSet. Turn and river append to Cards, while any other round type replaces it. Because each
 * Parse creates a new element, Cards starts empty, so appending yields just that attribute's
 * cards.
 */
using System;
using System.Xml.Linq;
using System.Collections.Generic;


public class RoundElement : HandHistoryElement
{
    public RoundType RoundType;
    public CardSet Cards = new CardSet();
    public override HandHistoryElementType ElementType
    {
        get { return HandHistoryElementType.ROUND; }
    }
    protected override void Deserialize(XElement elem)
    {
        base.Deserialize(elem);
        XAttribute att = elem.Attribute("name");
        if (att != null)
        {
            if (att.Value == "SHOWDOWN")
                RoundType = RoundType.SHOWDOWN;
            else if (att.Value == "PREFLOP")
                RoundType = RoundType.PREFLOP;
            else if (att.Value == "FLOP")
                RoundType = RoundType.FLOP;
            else if (att.Value == "TURN")
                RoundType = RoundType.TURN;
            else if (att.Value == "RIVER")
                RoundType = RoundType.RIVER;
        }
        // The name is read first because the round type decides whether to append or replace. An
        // unmatched name keeps the zero value and replaces.
        att = elem.Attribute("cards");
        if (att != null)
        {
            CardSet c = new CardSet(att.Value);
            if (RoundType == RoundType.TURN || RoundType == RoundType.RIVER)
                Cards.AddRange(c);
            else
                Cards = c;
        }
    }
}
