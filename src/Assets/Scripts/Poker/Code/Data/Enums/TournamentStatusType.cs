/// <summary>
/// Tournament lifecycle states. NONE is zero, followed by open through round, close and abort.
/// </summary>
public enum TournamentStatusType
{
    NONE = 0,
    OPEN,
    SIGNUP,
    LATE_SIGNUP,
    AFTER_SIGNUP,
    ROUND,
    CLOSE,
    ABORT
}
