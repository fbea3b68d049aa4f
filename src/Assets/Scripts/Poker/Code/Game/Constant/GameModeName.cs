/// <summary>
/// Game mode names as strings: cash, tournament and jackpot_arena.
/// </summary>
public static class GameModeName
{
    #region Constants

    public const string CASH = "cash";
    public const string TOURNAMENT = "tournament";
    public const string JACKPOT_ARENA = "jackpot_arena";

    #endregion
}
