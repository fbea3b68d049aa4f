
/// <summary>
/// Data for the round win window: prize, ticket type, table and template.
/// </summary>
internal class JackpotArenaRoundWinWindowModel : Model
{
    public long Prize;
    
    public TournamentPrizeType TicketType;
    
    public string TableGID;

    public int TemplateId;
}
