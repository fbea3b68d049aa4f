/*
 * Parses a table action entry. Only "TIMEOUT_SITOUT" is recognized, and any other action keeps
 * TableActionType at its zero value.
 */
using System;
using System.Xml.Linq;


public class TableActionElement : HandHistoryElement
{
    public TableActionType TableActionType;
    public override HandHistoryElementType ElementType
    {
        get { return HandHistoryElementType.TABLE_ACTION; }
    }
    protected override void Deserialize(XElement elem)
    {
        base.Deserialize(elem);
        XAttribute att = elem.Attribute("action");
        if (att != null)
        {
            if (att.Value == "TIMEOUT_SITOUT")
                TableActionType = TableActionType.TIMEOUT_SITOUT;
        }
    }
}
