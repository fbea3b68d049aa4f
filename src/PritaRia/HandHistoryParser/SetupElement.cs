/*
 * Parses a seat setup entry into a 0-based seat, a nickname and an amount parsed as long.
 */
using System;
using System.Xml.Linq;

public class SetupElement : HandHistoryElement
{
    public int Seat;
    public string Nick;
    public long Amount;
    public override HandHistoryElementType ElementType
    {
        get { return HandHistoryElementType.SETUP; }
    }
    protected override void Deserialize(XElement elem)
    {
        base.Deserialize(elem);
        XAttribute att = elem.Attribute("seat");
        if (att != null)
        {
            // The 1-based seat becomes 0-based, so "1" becomes 0.
            Seat = int.Parse(att.Value) - 1;
        }
        att = elem.Attribute("nick");
        if (att != null)
        {
            Nick = att.Value;
        }
        att = elem.Attribute("amount");
        if (att != null)
        {
            Amount = long.Parse(att.Value);
        }
    }
}
