/// <summary>
/// Blind level kinds covering normal play, rebuys, breaks and the end of a tournament.
/// </summary>
public enum BlindsLevelType
{
    NONE,
    NORMAL,
    REBUYS,
    ADDON_BREAK,
    BREAK,
    TOURNAMENT_OVER
}
