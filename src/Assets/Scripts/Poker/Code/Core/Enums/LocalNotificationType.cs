/// <summary>
/// Kinds of local notifications: bonus, jackpot arena, mission and tournament.
/// </summary>
public enum LocalNotificationType
{
    BONUS,
    JACKPOT_ARENA,
    MISSION,
    TOURNAMENT
}
