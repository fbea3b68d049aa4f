/// <summary>
/// Separates an initial buy-in (0) from a rebuy (1).
/// </summary>
public enum BuyInType
{
    BUY_IN,
    REBUY
}
