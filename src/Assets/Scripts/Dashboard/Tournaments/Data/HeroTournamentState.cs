/// <summary>
/// The hero's own standing in one tournament room. It counts as registered while pending, accepted,
/// reserve or playing, and a seat can be taken only while playing at a table number above zero.
/// </summary>
public class HeroTournamentState
{
    public int TournamentID;
    public uint RoomNumber;
    public TournamentPlayerStatus Status;
    public int TableNumber;

    public bool IsRegistered()
    {
        return Status == TournamentPlayerStatus.PENDING || Status == TournamentPlayerStatus.ACCEPTED
            || Status == TournamentPlayerStatus.RESERVE || Status == TournamentPlayerStatus.PLAYING;
    }

    public bool CanTakeSeat()
    {
        return Status == TournamentPlayerStatus.PLAYING && TableNumber > 0;
    }
}
