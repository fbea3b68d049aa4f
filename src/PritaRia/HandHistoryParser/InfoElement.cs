/*
 * Parses an informational entry. The action attribute maps four fixed strings onto InfoActionType,
 * and value becomes a long. An unmatched action keeps the zero value, and a missing value leaves
 * 0.
 */
using System;
using System.Xml.Linq;


public class InfoElement : HandHistoryElement
{
    public InfoActionType InfoActionType;
    public long Value;
    public override HandHistoryElementType ElementType
    {
        get { return HandHistoryElementType.INFO; }
    }
    protected override void Deserialize(XElement elem)
    {
        base.Deserialize(elem);
        XAttribute att = elem.Attribute("action");
        if (att != null)
        {
            switch (att.Value)
            {
                case "RAKE":
                    InfoActionType = InfoActionType.RAKE;
                    break;
                case "RAKE_HSM":
                    // The string RAKE_HSM maps to the member named RAKE_RAKE_HSM.
                    InfoActionType = InfoActionType.RAKE_RAKE_HSM;
                    break;
                case "NO_LOW_HAND":
                    InfoActionType = InfoActionType.NO_LOW_HAND;
                    break;
                case "CANCEL_HAND":
                    InfoActionType = InfoActionType.CANCEL_HAND;
                    break;
            }
        }
        att = elem.Attribute("value");
        if (att != null)
        {
            Value = long.Parse(att.Value);
        }
    }
}
