/// <summary>
/// State of one Play-tab arena button: timestamps, prize pool, tickets and free-entry flags.
/// </summary>
public class PlayArenaButtonModel : Model
{
    public bool Placeholder;
    public bool CanHaveFreeEntry;
    public long FreeEntryTimestamp;
    public long MaxPrizePool;
    public long OpenTimestamp;
    public long CloseTimestamp;
    public int TicketsCount;
}
