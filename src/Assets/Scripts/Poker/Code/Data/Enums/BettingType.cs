/// <summary>
/// Betting structure of a game: no limit, pot limit or fixed limit.
/// </summary>
public enum BettingType
{
    NO_LIMIT,
    POT_LIMIT,
    LIMIT
}
