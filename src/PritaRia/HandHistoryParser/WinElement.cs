/*
 * Parses a win entry into a 0-based seat, the won amount and pot as longs, a part type and the
 * hand rank as a CardSet.
 */
using System;
using System.Xml.Linq;

public class WinElement : HandHistoryElement
{
    public int Seat;
    public long Amount;
    public long Pot;
    public WinPartType WinPartType;
    public CardSet HandRank;
    public override HandHistoryElementType ElementType
    {
        get { return HandHistoryElementType.WIN; }
    }
    protected override void Deserialize(XElement elem)
    {
        base.Deserialize(elem);
        XAttribute att = elem.Attribute("seat");
        if (att != null)
        {
            // The 1-based seat becomes 0-based, so "2" becomes 1.
            Seat = int.Parse(att.Value) - 1;
        }
        att = elem.Attribute("amount");
        if (att != null)
        {
            Amount = long.Parse(att.Value);
        }
        att = elem.Attribute("pot");
        if (att != null)
        {
            Pot = long.Parse(att.Value);
        }
        att = elem.Attribute("part");
        if (att != null)
        {
            // Only "FULL" is recognized. Other parts keep WinPartType at its zero value.
            if (att.Value == "FULL")
                WinPartType = WinPartType.FULL;
        }
        att = elem.Attribute("handrank");
        if (att != null)
        {
            HandRank = new CardSet(att.Value);
        }
    }
}
