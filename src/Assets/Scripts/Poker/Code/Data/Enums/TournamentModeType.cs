/// <summary>
/// Tournament modes: none, sit-and-go, event or special.
/// </summary>
public enum TournamentModeType
{
    NONE,
    SITANDGO,
    EVENT,
    SPECIAL
}
