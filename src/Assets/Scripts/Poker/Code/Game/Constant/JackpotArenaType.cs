/// <summary>
/// Jackpot arena tier keys as strings: bronze, silver and golden.
/// </summary>
public static class JackpotArenaType
{
    #region Constants

    public const string BRONZE_ARENA = "bronze";
    public const string SILVER_ARENA = "silver";
    public const string GOLDEN_ARENA = "golden";

    #endregion
}
