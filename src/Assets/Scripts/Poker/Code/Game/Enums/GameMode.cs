/// <summary>
/// Game modes: cash, tournament or jackpot arena, with CASH as zero.
/// </summary>
public enum GameMode
{
    CASH,
    TOURNAMENT,
    JACKPOT_ARENA
}
