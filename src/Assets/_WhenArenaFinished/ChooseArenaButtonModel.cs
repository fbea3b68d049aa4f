/*
 * Plain data for an arena choice button: template, buy-in amount and type, prize list, ticket and
 * free-entry options, registration state and player counts, with no logic of its own.
 */
using System.Collections.Generic;

public class ChooseArenaButtonModel : Model
{
    public class Prize
    {
        public long Value;
        public string Type;
    }

    public int TemplateId;
    public long BuyinValue;
    public string BuyinType;
    public List<Prize> Prizes;
    public bool CanUseTickets;
    public bool CanHaveFreeEntry;
    public long FreeEntryTimestamp;
    public int TicketsCount;
    public bool Registered;
    public int RegisteredTournamentId;

    public int PlayersSigned;
    public int PlayersMax;
}
