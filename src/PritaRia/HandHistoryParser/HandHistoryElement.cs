/*
 * Base type for hand-history entries. Parse reads one XML line, picks a subclass by element name,
 * lets its overridden Deserialize fill fields from attributes, and returns it. Unmatched names
 * return null, and the base ElementType reports CARDS.
 */
using System.Xml.Linq;


public class HandHistoryElement
{
    public string HandID;

	public virtual HandHistoryElementType ElementType 
    {
        get 
        { 
            return HandHistoryElementType.CARDS; 
        } 
    }

    public static HandHistoryElement Parse(string line)    
    {
        XElement elem = XElement.Parse(line);
        string s = elem.Name.ToString();
        HandHistoryElement retval = null;
        if (s == "round")
            retval = new RoundElement();
        else if (s == "actiongame")
            retval = new GameActionElement();
        else if (s == "cards")
            retval = new CardsElement();
        else if (s == "info")
            retval = new InfoElement();
        else if (s == "win")
            retval = new WinElement();
        else if (s == "setup")
            retval = new SetupElement();
        if (retval != null)
            retval.Deserialize(elem);
        return retval;
    }

    protected virtual void Deserialize(XElement elem)
    {

    }
}
