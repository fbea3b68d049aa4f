/// <summary>
/// Lazily loads the "TournamentIcons" asset from Resources on first request and caches it. If the
/// load returns null, the next call tries again.
/// </summary>
public class TournamentUtilities
{
    private static TournamentIcons _tournamentIcons;

    public static TournamentIcons GetTournamentIcons()
    {
        Initialize();

        return _tournamentIcons;
    }

    private static void Initialize()
    {
        if (_tournamentIcons == null)
        {
            _tournamentIcons = UnityEngine.Resources.Load<TournamentIcons>("TournamentIcons");
        }
    }
}
