/// <summary>
/// Tournament list sort keys: name, buy-in or start time.
/// </summary>
public enum TournamentsSortType
{
    NAME,
    BUYIN,
    TOURNAMENT_START
}
