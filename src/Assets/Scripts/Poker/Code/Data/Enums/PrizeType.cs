/// <summary>
/// String keys for prize kinds. GOLD's stored key is gift_points and VIP's is vip_points, so
/// comparisons must use the values, not the names.
/// </summary>
public static class PrizeType
{
    #region Constants

    public const string GAMECHIPS = "gc";
    public const string GOLD = "gift_points";
    public const string FREE = "free";

    public const string BRONZE_TICKET = "bronze_ticket";
    public const string SILVER_TICKET = "silver_ticket";
    public const string GOLDEN_TICKET = "golden_ticket";
    public const string VIP = "vip_points";

    #endregion
}
