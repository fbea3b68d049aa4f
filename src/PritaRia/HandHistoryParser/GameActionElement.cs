/*
 * Parses one player action into a seat, two amounts, a raw flags string and an action type. Each
 * attribute is optional, and a missing one keeps its field at 0, null or the enum's zero value.
 * Number parsing throws on malformed or out-of-range text.
 */
using System;
using System.Xml.Linq;


public class GameActionElement : HandHistoryElement
{
    public int Seat;
    public long Amount;
    public long Amount2;
    public string Flags;
    public GameActionType GameActionType;
    public override HandHistoryElementType ElementType
    {
        get { return HandHistoryElementType.GAME_ACTION; }
    }

    protected override void Deserialize(XElement elem)
    {
        base.Deserialize(elem);
        XAttribute att = elem.Attribute("seat");
        if (att != null)
        {
            // The 1-based seat becomes 0-based, so "3" becomes 2.
            Seat = int.Parse(att.Value) - 1;
        }
        att = elem.Attribute("amount");
        if (att != null)
        {
            // Amounts are parsed as long. long.Parse throws FormatException or OverflowException
            // on bad input.
            Amount = long.Parse(att.Value);
        }
        att = elem.Attribute("amount2");
        if (att != null)
        {
            Amount2 = long.Parse(att.Value);
        }
        att = elem.Attribute("flags");
        if (att != null)
        {
            // Flags are stored as the raw string, not interpreted here.
            Flags = att.Value;
        }
        att = elem.Attribute("action");
        if (att != null)
        {
            // Matching is exact and case-sensitive. A name not listed here keeps GameActionType at
            // its zero value.
            if (att.Value == "POST_SB")
                GameActionType = GameActionType.POST_SB;
            else if (att.Value == "POST_BB")
                GameActionType = GameActionType.POST_BB;
            else if (att.Value == "RAISE")
                GameActionType = GameActionType.RAISE;
            else if (att.Value == "BET")
                GameActionType = GameActionType.BET;
            else if (att.Value == "CALL")
                GameActionType = GameActionType.CALL;
            else if (att.Value == "CHECK")
                GameActionType = GameActionType.CHECK;
            else if (att.Value == "FOLD")
                GameActionType = GameActionType.FOLD;
            else if (att.Value == "POST_JOIN")
                GameActionType = GameActionType.POST_JOIN;
            else if (att.Value == "POST_DEAD")
                GameActionType = GameActionType.POST_DEAD;
            else if (att.Value == "POST_ANTE")
                GameActionType = GameActionType.POST_ANTE;
            else if (att.Value == "RAISE_DOUBLE")
                GameActionType = GameActionType.RAISE_DOUBLE;
        }
    }
}
