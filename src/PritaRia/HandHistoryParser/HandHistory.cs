/*
 * Holds one hand's header fields and, as an observable list, its history elements. Deserialize
 * empties the list, parses the header line as XML and copies the root's attributes: ID, table
 * name, seat count, start time, game, betting limit, tournament flag, blinds and button. It adds
 * no elements itself.
 */
using System;
using System.Xml.Linq;


public class HandHistory : ObservableList<HandHistoryElement>
{
    public string ID;
    public string TableName;
    public int Seats;
    public DateTime GameStart;
    public GameType GameType;
    public bool Tournament;
    public BettingType BettingType;
    public long SmallBlind;
    public long BigBlind;
    public int DealerButton;

    public void Deserialize(string line)
    {
        // Only the list is cleared. A header field whose attribute is missing keeps the value from
        // the previous call.
        this.Clear();
        XElement elem = XElement.Parse(line);
        XAttribute att = elem.Attribute("id");
        if (att != null)
        {
            ID = att.Value;
        }
        att = elem.Attribute("tablename");
        if (att != null)
        {
            TableName = att.Value;
        }
        att = elem.Attribute("seats");
        if (att != null)
        {
            Seats = int.Parse(att.Value);
        }
        att = elem.Attribute("gamestart");
        if (att != null)
        {
            // DateTime.Parse uses the current culture's formats.
            GameStart = DateTime.Parse(att.Value);
        }
        att = elem.Attribute("game");
        if (att != null)
        {
            int gamenumber = int.Parse(att.Value);
            // Only game number 3001 maps to Omaha, and every other number maps to Texas.
            if (gamenumber == 3001)
                GameType = GameType.POKER_OMAHA;
            else
                GameType = GameType.POKER_TEXAS;
        }
        att = elem.Attribute("betting");
        if (att != null)
        {
            // An unmatched betting code leaves BettingType unchanged.
            switch (att.Value)
            {
                case "NL":
                    BettingType = BettingType.NO_LIMIT;
                    break;
                case "PL":
                    BettingType = BettingType.POT_LIMIT;
                    break;
                case "FL":
                    BettingType = BettingType.LIMIT;
                    break;
            }
        }
        att = elem.Attribute("flags");
        if (att != null)
        {
            // Any "t" in the flags marks a tournament, so "rt" gives true.
            Tournament = att.Value.Contains("t");
        }
        att = elem.Attribute("stakes");
        if (att != null)
        {
            // "5/10" gives SmallBlind 5 and BigBlind 10. Any other part count leaves both blinds
            // unchanged.
            string[] stakes = att.Value.Split(new char[1] { '/' });
            if (stakes.Length == 2)
            {
                SmallBlind = long.Parse(stakes[0]);
                BigBlind = long.Parse(stakes[1]);
            }
        }
        att = elem.Attribute("button");
        if (att != null)
        {
            // The button is stored as given and is not shifted to 0-based the way element seats
            // are.
            DealerButton = int.Parse(att.Value);
        }
    }
}
