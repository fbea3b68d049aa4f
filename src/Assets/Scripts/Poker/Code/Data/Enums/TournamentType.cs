/// <summary>
/// Tournament formats with NONE as zero, including knockout, freezeout, rebuys and shootout.
/// </summary>
public enum TournamentType
{
    NONE = 0,
    SWISS,
    KNOCKOUT,
    ROUNDROBIN,
    FREEZEOUT,
    REBUYS,
    SHOOTOUT
}
