/*
 * Reads a cards entry of a hand history. The action attribute is matched against four fixed
 * strings, and the 1-based seat becomes 0-based. The face-up, face-down and hand-rank strings each
 * become a CardSet. Missing attributes keep the field defaults, and an unmatched action string
 * keeps CardsActionType at its zero value.
 */
using System;
using System.Xml.Linq;


public class CardsElement : HandHistoryElement
{
    public CardsActionType CardsActionType;
    public int Seat;
    public CardSet FaceUp;
    public CardSet FaceDown;
    public CardSet HandRank;
    public override HandHistoryElementType ElementType
    {
        get { return HandHistoryElementType.CARDS; }
    }
    protected override void Deserialize(XElement elem)
    {
        base.Deserialize(elem);
        XAttribute att = elem.Attribute("action");
        if (att != null)
        {
            if (att.Value == "SHOW")
                CardsActionType = CardsActionType.SHOW;
            else if (att.Value == "NOSHOW")
                CardsActionType = CardsActionType.NOSHOW;
            else if (att.Value == "DEAL")
                CardsActionType = CardsActionType.DEAL;
            else if (att.Value == "MUCK")
                CardsActionType = CardsActionType.MUCK;
        }
        att = elem.Attribute("seat");
        if (att != null)
        {
            // Seat "1" becomes 0. int.Parse throws on non-numeric text.
            Seat = int.Parse(att.Value) - 1;
        }
        att = elem.Attribute("faceup");
        if (att != null)
        {
            FaceUp = new CardSet(att.Value);
        }
        att = elem.Attribute("facedown");
        if (att != null)
        {
            FaceDown = new CardSet(att.Value);
        }
        att = elem.Attribute("handrank");
        if (att != null)
        {
            HandRank = new CardSet(att.Value);
        }
    }
}
